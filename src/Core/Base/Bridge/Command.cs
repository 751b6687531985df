/*
 * Wraps one call into the native layer: parameters collect in a dictionary, Execute serializes
 * them with the command name, dispatches to the Android Java class or to the linked native
 * function, and reads retCode and retValue from the JSON answer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Util;

namespace Ixdalor.Core.Base.Bridge
{
    /// <summary>
    /// One call to the native side: {"command": name, "jsonparam": {params}}. In the editor or a
    /// PC player it is answered by ExecuteInEditor, or DEFAULT_SUCCESS when none is set.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// A new object on every get, with retCode 0 and retValue null, so a caller that changes it
        /// affects no other result.
        /// </summary>
        public static CommandResult DEFAULT_SUCCESS
        {
            get { return new CommandResult(); }
        }

        public Func<string, CommandResult> ExecuteInEditor;

        private readonly string name;

        private readonly Dictionary<string, object> param = new Dictionary<string, object>();

        public Command(string name)
        {
            this.name = name;
        }

        public void AddParam(string key, object value)
        {
            // Setting the same key twice keeps the last value.
            param[key] = value;
        }

        public CommandResult Execute(string callMethod)
        {
            // Stored as an ordinary parameter, so it replaces any callMethod added earlier.
            AddParam(Name.callMethod, callMethod);
            return Execute();
        }

        public CommandResult Execute()
        {
            var json = JSONUtil.Serialize(new Dictionary<string, object> { { Name.command, name }, { Name.jsonparam, param } });
            MLog.v("Command " + json);
            // The editor hook receives the same JSON a device would.
            if (Runtime.IsUnityEditorOrPCPlayer())
            {
                return ExecuteInEditor != null ? ExecuteInEditor(json) : DEFAULT_SUCCESS;
            }

            string answer;
            if (Runtime.IsAndroid())
            {
                // Every platform that is neither editor, PC player nor Android, iOS included, goes
                // to the __Internal function below.
                using (var bridge = new UnityEngine.AndroidJavaClass(Name.AndroidBridgeClass))
                {
                    answer = bridge.CallStatic<string>(Name.AndroidBridgeMethod, json);
                }
            }
            else
            {
                answer = _IxdalorExecuteCommand(json);
            }
            // A command that answers nothing has succeeded with no value.
            var dic = JSONUtil.Deserialize(answer);
            // An answer without retCode reads as 0, which is success, and one without retValue
            // gives null.
            return new CommandResult
            {
                retCode = DicUtil.GetInt(dic, Name.retCode, 0),
                retValue = DicUtil.GetStr(dic, Name.retValue, null),
            };
        }

        [DllImport("__Internal")]
        private static extern string _IxdalorExecuteCommand(string json);
    }
}
