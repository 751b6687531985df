/*
 * A named key-value store that keeps every value in memory and queues changes until Save sends
 * them as a Command. The constructor fetches the stored map through GetPreference; SetInt and
 * SetString queue a value and cancel a queued removal of that key, while Remove does the opposite,
 * so no key sits in both queues. RemoveAll clears everything locally and sends at once. The
 * ExecuteInEditor handler answers the same three calls locally by keeping the map in an XML file
 * named after the store through SerializeXmlUtil.
 */
using System;
using System.Collections.Generic;
using Ixdalor.Core.Base.Bridge;
	using Ixdalor.Core.Base.Common;

namespace Ixdalor.Core.Base.Util
{
	public class SharedPreferences
	{
		private string preferenceName;
		/// <summary>
		/// Full current view; reads come from here, so values set but not yet saved are already
		/// visible.
		/// </summary>
		private Dictionary<string, object> allPreferences = new Dictionary<string, object>();
		/// <summary>
		/// Keys set since the last successful Save.
		/// </summary>
		private Dictionary<string, object> updateParams = new Dictionary<string, object>();
		/// <summary>
		/// Keys removed locally and awaiting Save; only the keys matter, the values are empty
		/// strings.
		/// </summary>
		private Dictionary<string, object> removeParams = new Dictionary<string, object>();
		
		public SharedPreferences (string preferenceName) {
			// The SDK name and a hyphen prefix every store name, so "settings" becomes
			// "<SDKIxdalorName>-settings".
			this.preferenceName = Const.SDKIxdalorName + "-" + preferenceName;

			var command = GetCommand();
			var result = command.Execute(Name.GetPreference);
			// An empty reply leaves the store empty rather than failing.
			if (!string.IsNullOrEmpty(result.retValue)) {
				allPreferences = JSONUtil.Deserialize(result.retValue);
			}
		}

		private SharedPreferences () {} // default construction disabled

		public string GetPreferenceName() {
			return preferenceName;
		}

		public int GetInt (string name) {
			// A missing key reads as 0.
			return DicUtil.GetInt(allPreferences, name, 0);
		}

		public string GetString (string name) {
			// A missing key reads as an empty string.
			return DicUtil.GetStr(allPreferences, name, string.Empty);
		}

		public Dictionary<string, object> GetPreferences () {
			// Returns the live dictionary; edits made through it are not queued, so Save does not
			// send them.
			return allPreferences;
		}
		
		public void SetInt (string name, int value) {
			DicUtil.AddInt(updateParams, name, value);
			DicUtil.AddInt(allPreferences, name, value);

			removeParams.Remove(name);
		}
		
		public void SetString (string name, string value) {
			DicUtil.AddStr(updateParams, name, value);
			DicUtil.AddStr(allPreferences, name, value);
		
			removeParams.Remove(name);
		}
		
		public void Remove (string name) {
			updateParams.Remove(name);
			allPreferences.Remove(name);
			removeParams[name] = string.Empty;
		}

		public bool RemoveAll()
		{
			removeParams.Clear();
			allPreferences.Clear();
			updateParams.Clear();

			var command = GetCommand();
			// Local state is cleared before the command runs, so it stays cleared even when
			// retCode is non-zero.
			return command.Execute(Name.RemoveAllPreference).retCode == 0;
		}

		public bool Save()
		{			
			// With nothing pending, returns true without sending any command.
			if (updateParams.Count == 0 && removeParams.Count == 0) {
				MLog.d("updateParams and removeParams count is empty");
				// nothing to save
				return true;
			}

			var command = GetCommand();
			command.AddParam(Name.updateParams, updateParams);
			command.AddParam(Name.removeParams, removeParams);
			var result = command.Execute(Name.SavePreference);

			if (result.retCode == 0) {
				// updateParams is cleared only on success, so a failed Save keeps the queued
				// values for another attempt.
				updateParams.Clear();
			}

			return result.retCode == 0;
		}

		
		private Command GetCommand()
		{
			// A fresh command on every call, each carrying the full store name.
			var command = new Command(Name.CmdPreferences);
			command.AddParam(Name.preferenceName, preferenceName);
			
			command.ExecuteInEditor = (jsonString) =>
			{
				// A missing or unreadable file yields a new empty map.
				var xmlMap = SerializeXmlUtil.Load(preferenceName, typeof(SerializableHashtable))
					as SerializableHashtable;
				if(xmlMap == null){
					xmlMap = new SerializableHashtable();
				}
				var dic = JSONUtil.Deserialize(jsonString);
				var param =  DicUtil.GetDic(dic, Name.jsonparam);
				var callMethod = DicUtil.GetStr(param, Name.callMethod, string.Empty);
				
				var result = new CommandResult();
				if(Name.GetPreference.Equals(callMethod))		// [GetPreference]
				{
					result.retValue = JSONUtil.Serialize(xmlMap);
				}
				else if(Name.RemoveAllPreference.Equals(callMethod))	// [RemoveAllPreference]
				{
					SerializeXmlUtil.Save(preferenceName, new SerializableHashtable());
				}
				else if(Name.SavePreference.Equals(callMethod))		// [SavePreference]
				{
					var updateParams = DicUtil.GetDic(param, Name.updateParams);
					var removeParams = DicUtil.GetDic(param, Name.removeParams);
					// When both queues are absent or empty, returns the default success result
					// without touching the file.
					if(!DicUtil.Exist(updateParams) && !DicUtil.Exist(removeParams)) {
						MLog.d("updateParams and removeParams is empty.");
						return Command.DEFAULT_SUCCESS;
					}
					
					// UpdateParams
					if (updateParams != null) {
						foreach (var key in updateParams.Keys)
						{
							// Remove then Add overwrites an existing value for the key.
							if(xmlMap.ContainsKey(key)){
								xmlMap.Remove(key);
							}
							
							xmlMap.Add(key, updateParams[key]);
							
							if(MLog.isDebugLogEnabled()) {
								MLog.df("update - {0}={1}", key, updateParams[key]);
							}
						}
					}
					
					// removeParams
					if(removeParams != null) {
						foreach (var key in removeParams.Keys)
						{
							xmlMap.Remove(key);
							
							if(MLog.isDebugLogEnabled()) {
								MLog.df("Remove - {0}", key);
							}
						}
					}
					
					
					var success = SerializeXmlUtil.Save(preferenceName, xmlMap);
					if(!success)
					{
						// A failed file write is reported as retCode 9, which Save turns into
						// false.
						result.retCode = 9;
					}
				}
				return result;
			};
			
			return command;
		}
	}
}
