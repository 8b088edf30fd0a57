/*
 * Fetches server info for the user and stores the raw XML in the System data store under
 * ServerInfo, so a later offline call can reuse it. Execute picks the XML that is handed to Start,
 * and SaveResponse caches each received response. ParseResponse copies update, ad, guest EULA and
 * guest terms data into VersionInfo, AdsMgr and UserAccountMgr.
 */
using System;
using System.Text;
using UnityEngine;
using Game;

using Random = UnityEngine.Random;

public class SyncInfoWebRequest : WebRequest
{
	public enum SyncInfoFailedReason
	{
		Aborted = 1,
		NoConnection = 2,
		NoServer = 3,
		ServerClosed = 4,
		ServerDatabase = 5,
		ServerFormat = 6,
		InvalidParameters = 7,
		SessionInvalid = 8,
		ClientUpdateRequired = 9,
		Unknown = 12,
	};

	public SyncInfoWebRequest() : base() {}

	public void Execute(bool forceOfflineSync = false)
	{
		// StringHolder.Text is kept when the device is online. The cached ServerInfo XML replaces
		// it when the network is down, or when forceOfflineSync is true.
		string useXml = StringHolder.Text;

		if(SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
		{ 
			if(forceOfflineSync == true) { useXml = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "ServerInfo", string.Empty, true); }
		}
		else
		{ 
			useXml = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "ServerInfo", string.Empty, true); 
		}

		string urlRequest = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("sync_info") + "&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId;
		Start(urlRequest, useXml);
	}

	override protected void SaveResponse(string xml)
	{
		// Caching happens before the base call, so the stored copy is the one the next offline
		// Execute reads.
		SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "ServerInfo", xml, true);
		base.SaveResponse(xml);
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;

		if(reader.tagName == "Info" && reader.isOpeningTag)
		{
			while(reader.Read(false))
			{
				if(reader.tagName == "Info" && !reader.isOpeningTag) { break; }
				else if(reader.tagName == "UpdateAvailable" && reader.isOpeningTag)
				{
					// Any value above zero means true, so 2 gives true and 0 gives false; text
					// that is not an integer also gives false.
					try { VersionInfo.UpdateAvailable = System.Convert.ToInt32(reader.content) > 0; } catch(Exception) { VersionInfo.UpdateAvailable = false; }
				}
				else if(reader.tagName == "Ads" && reader.isOpeningTag)
				{
					SubSystem<AdsMgr>.Instance.LoadAdPlacements(reader);
				}
				else if(reader.tagName == "GuestEula" && reader.isOpeningTag)
				{
					while(reader.Read(false))
					{
						if(reader.tagName == "GuestEula" && !reader.isOpeningTag) { break; }
						else if(reader.tagName == "Id" && reader.isOpeningTag)
						{
							// An unparsable Id leaves the previous version in place instead of
							// resetting it.
							try { SubSystem<UserAccountMgr>.Instance.LatestGuestEulaVersion = System.Convert.ToInt32(reader.content); } catch(Exception) {}
						}
						else if(reader.tagName == "LegalText" && reader.isOpeningTag)
						{
							// Every U+FFFD replacement character in the legal text becomes a
							// double quote.
							SubSystem<UserAccountMgr>.Instance.LatestGuestEulaText = reader.content.Replace("\uFFFD", "\"");
						}
					}
				}
				else if(reader.tagName == "GuestTerms" && reader.isOpeningTag)
				{
					while(reader.Read(false))
					{
						if(reader.tagName == "GuestTerms" && !reader.isOpeningTag) { break; }
						else if(reader.tagName == "Id" && reader.isOpeningTag)
						{
							try { SubSystem<UserAccountMgr>.Instance.LatestGuestTosVersion = System.Convert.ToInt32(reader.content); } catch(Exception) {}
						}
						else if(reader.tagName == "LegalText" && reader.isOpeningTag)
						{
							SubSystem<UserAccountMgr>.Instance.LatestGuestTosText = reader.content.Replace("\uFFFD", "\"");
						}
					}
				}
			}
		}
		return result;
	}
}
