/*
 * Sends JSON-RPC 2.0 requests by HTTP POST with an OAuth Authorization header and reports results
 * through two events. CallMethod checks that the platform is initialized and turns any exception
 * raised while preparing the request into OnError with status 0. _CallMethod builds the request
 * envelope, signs its serialized body and wires the HttpClient callbacks. A response that is not a
 * JSON object, carries an "error" object or has success "false" becomes OnError with status 400;
 * only the remaining responses reach OnSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalor.Core.Base.Net;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Model;

namespace Ixdalor.Core.SDK
{
    class IxdalorJsonRpcClient
    {
        public delegate void ResponseOnErrorDelegate(HttpError error);
        public delegate void ResponseOnSuccessDelegate(Dictionary<string, object> response);

        public event ResponseOnSuccessDelegate OnSuccess;
        public event ResponseOnErrorDelegate OnError;

        public IxdalorJsonRpcClient()
        {
            // Every client instance initializes the platform; CallMethod still checks
            // Platform.initialized before sending.
            Platform.Initialize();
        }

        public void CallMethod(string url, string method, IDictionary<string, object> parameters)
        {
            try
            {
                if (!Platform.initialized) throw new Exception("SDK is not initialized.");
                _CallMethod(url, method, parameters);
            }
            catch (Exception ex)
            {
                MLog.ex(ex);
                if (OnError != null)
                {
                    // Status 0 marks a failure before the request went out, as opposed to statuses
                    // taken from an HTTP response.
                    OnError(new HttpError(0, ex.Message));
                }
            }
        }

        private void _CallMethod(string url, string method, IDictionary<string, object> parameters)
        {
            MLog.df("CallMethod url:{0}, method:{1}", url, method);

            // SortedDictionary keeps the keys in alphabetical order, so the serialized body that
            // gets signed has a stable layout.
            var json = new SortedDictionary<string, object>()  {  
			    { "jsonrpc", "2.0" },  
			    { "method", method},  
			    { "id", DateUtil.GetUnixEpoc() },  
			    { "params", parameters }  
			};

            var strBody = JSONUtil.Serialize(json);

            // Create OAuth Header
            var header = getOAuthHeader(strBody, url);

            // Create HTTPClient and Send Post
            var http_client = getHTTPClient(header);
            http_client.OnSuccess += delegate(int status, string content)
            {
                MLog.d("IxdalorJsonRPC OnSuccess");
                // All response checks sit inside this test, so with no OnSuccess subscriber even
                // an error response is not passed to OnError.
                if (OnSuccess != null)
                {
                    // Converting JSON String to Dictionary
                    var response = convertDic(content);
                    // convertDic has already reported the failure through OnError.
                    if (response == null) return;
                    // A JSON-RPC error object takes precedence over the success flag; its message
                    // becomes the error text, or empty when it has none.
                    var detail_error = DicUtil.GetDic(response, "error");
                    if (detail_error != null)
                    {
                        MLog.d("IxdalorJsonRPC HasError.");
                        if (OnError != null) OnError(new HttpError(400, DicUtil.GetStr(detail_error, "message", string.Empty)));
                        return;
                    }

                    // Compared as a string, so only the exact value "false" counts as failure; a
                    // missing flag passes.
                    var success = DicUtil.GetStr(response, "success", string.Empty);
                    if (success == "false")
                    {
                        MLog.d("IxdalorJsonRPC HasError.");
                        if (OnError != null) OnError(new HttpError(400, content));
                        return;
                    }

                    OnSuccess(response);
                }
            };
            // Transport and HTTP failures pass the client's status and body through unchanged.
            http_client.OnError += delegate(int status, string content)
            {
                MLog.d("IxdalorJsonRPC OnError");
                if (OnError != null) OnError(new HttpError(status, content));
            };
            // Results arrive only through the two handlers attached above.
            http_client.PostJSON(url, json);
        }

        private Dictionary<string, object> convertDic(string content)
        {
            try
            {
                return JSONUtil.Deserialize(content) ?? throw new FormatException("Not a JSON object: " + content);
            }
            catch (Exception ex)
            {
                MLog.ex(ex);
                // A body that is not a JSON object is reported as 400 with the whole body, and the
                // method returns null.
                if (OnError != null) OnError(new HttpError(400, content));
                return null;
            }
        }

        private string getOAuthHeader(string strBody, string url)
        {
            var oauth = new OAuth();
            // Signs with method POST, the full URL and the request body string.
            return oauth.GetAuthorizationHeader("POST", url, null, strBody);
        }

        private HttpClient getHTTPClient(string header)
        {
            var httpclient = HttpClient.Create();
            // Each request gets a new HttpClient, so the handlers added in _CallMethod belong to
            // that call only.
            httpclient.Headers.Add("Authorization", header);
            return httpclient;
        }
    }
}
