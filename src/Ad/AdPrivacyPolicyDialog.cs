/*
 * Shows the ad privacy policy page and forwards its dismiss and leave-application events to this
 * object's own listeners. In the editor or PC player, a placeholder alert naming the type is shown
 * instead of a web view.
 */
using UnityEngine;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.Base.Net;
using Ixdalor.Core.SDK;

namespace Ixdalor.Ad {
	public class AdPrivacyPolicyDialog {

		public delegate void DismissScreen( AdPrivacyPolicyDialog dialog);

		
		public delegate void LeaveApplication( AdPrivacyPolicyDialog dialog);

		
		public event DismissScreen OnDismissScreen;
		public event LeaveApplication OnLeaveApplication;

		
		private const string POLICY_PATH = "/_ad_policy";

		public AdPrivacyPolicyDialog()
		{
		}

		
		
		
		public void Show (){
			//if isUnity, show alert
			if (Runtime.IsUnityEditorOrPCPlayer ()) {
				AlertDialog.GetInstance ().SetMessage (this.GetType () + " appeared.")
					.SetOkLabel ("OK")
						.SetCancelLabel ("Cancel")
						.ShowAlert ();

			} else {
				// A new dashboard dialog and new handlers are created on each Show call.
				DashboardDialog webView = new DashboardDialog (GetType ().Name);
				webView.SetDefaultEventHandler ();
				webView.OnDismiss += delegate(WebViewDialog dialog) {
					if (OnDismissScreen != null) {
						OnDismissScreen (this);
					}
				};
				webView.OnLeaveApplication += delegate(DashboardDialog dialog) {
					if (OnLeaveApplication != null) {
						OnLeaveApplication (this);
					}
				};

				// The URL is the web base URL plus /_ad_policy, with no query parameters.
				string url = HttpUtils.GetUrl (URLConfig.SP_WEB_BASE_URL, POLICY_PATH, null);
				webView.LoadUrl (url, true, true);
			}
		}
	}
}
