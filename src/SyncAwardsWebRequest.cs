/*
 * Synchronises the user's awards with the server and caches the reply. Execute builds a
 * sync_awards URL from the account's user id and login auth and starts the base request.
 * SaveResponse stores the raw reply under the AwardList key. ParseResponse walks the XML to update
 * award collection records and to store one receipt code per collection. When offline, or when
 * forced, the last stored reply is also passed to Start.
 */
using UnityEngine;
using System;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

public class SyncAwardsWebRequest : WebRequest
{
    public enum SyncAwardFailedReason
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
    }

	override protected void OnDestroy()
	{
		base.OnDestroy();
	}
	
	/// <summary>
	/// read stays empty unless the network is unavailable or forceOfflineSync is true. In that case
	/// it carries the previously saved AwardList text as Start's second argument.
	/// </summary>
	public void Execute(bool forceOfflineSync = false)
	{
		var read = "";
		if ( !SubSystem < ConnectionMgr >.Instance.IsNetworkAvailable || forceOfflineSync ) 
		    read = SubSystem < DataStoreMgr >.Instance.GetString(DataStoreType.User, "AwardList", string.Empty, true);
		
        // An empty LoginAuth is sent as the literal auth=invalid rather than as an empty
        // parameter.
        var finalUrl = SubSystem < ConnectionMgr >.Instance.UrlRequestAction("sync_awards") + "&user_id=" + SubSystem < UserAccountMgr >.Instance.UserId + "&auth=" + (SubSystem < UserAccountMgr >.Instance.LoginAuth.Length > 0 ? SubSystem < UserAccountMgr >.Instance.LoginAuth : "invalid");
		Start(finalUrl, read);
	}

	/// <summary>
	/// The reply is stored before the base call, so the saved copy is what a later offline Execute
	/// reads.
	/// </summary>
	override protected void SaveResponse(string content)
	{
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.User, "AwardList", content, true);
		base.SaveResponse(content);
	}

	/// <summary>
	/// Returns WebRequest.Succeeded in every case. When the reader is not on an opening Awards tag,
	/// nothing is read. Every record updated during one call shares the single TimeStamp created
	/// here.
	/// </summary>
	override protected int ParseResponse(DbXmlReader xml_reader)
	{
		int result = WebRequest.Succeeded;
		TimeStamp current_timeStamp = new TimeStamp(false);

		if ( xml_reader.tagName == "Awards" && xml_reader.isOpeningTag == true )
        {
			while ( xml_reader.Read(false) == true )
			{
				//End parsing node if it's Awards and not opening tag
				if ( xml_reader.tagName == "Awards" && xml_reader.isOpeningTag == false )
					break;
				
				if ( xml_reader.tagName == "AwardCollection" && xml_reader.isOpeningTag == true )
				{
					DbRecord<DbAwardCollection>.Table.UpdateRecord(xml_reader, current_timeStamp);
				}
				else if ( xml_reader.tagName == "Receipts" )
				{
					// Entered on any Receipts tag and reads until the closing Receipts tag.
					// AwardCollection blocks inside it are scanned for Id and ReceiptCode instead
					// of being passed to UpdateRecord.
					while( xml_reader.Read(false) == true )
					{
                        if (xml_reader.tagName == "Receipts" && xml_reader.isOpeningTag == false )
                        {
							break;
						}
                        else if ( xml_reader.tagName == "AwardCollection" && xml_reader.isOpeningTag == true )
						{
                            bool isIDValid = false;
                            bool isReciptValid = false;

							Int32 idParse = -1;
                            string recipeParse = "invalid";
                            while ( xml_reader.Read(false) == true )
                            {
                                if ( xml_reader.tagName == "AwardCollection" && xml_reader.isOpeningTag == false )
                                {
                                    break;
                                }
                                else if ( xml_reader.tagName == "Id" && xml_reader.isOpeningTag == true )
								{
                                    // A non-numeric or out-of-range Id makes Convert throw. The
                                    // catch clears the flag, so that block stores nothing.
                                    try
                                    {
                                        idParse = Convert.ToInt32(xml_reader.content);
                                        isIDValid = true;
                                    }
                                    catch (Exception)
                                    {
                                        idParse = -1;
                                        isIDValid = false;
                                    }
								}
                                else if ( xml_reader.tagName == "ReceiptCode" && xml_reader.isOpeningTag == true )
                                {
                                    isReciptValid = true;
                                    recipeParse = xml_reader.content;
                                }
                            }

                            // Both tags are required. For example, Id 17 with ReceiptCode abc is
                            // saved under AwardCollectionReceipt_17, and a later block with the
                            // same Id overwrites it.
                            if ( isIDValid == true && isReciptValid == true )
                            {
                                SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.User, "AwardCollectionReceipt_" + idParse, recipeParse, true);
                            }
						}
					}
				}
			}//while xml
		}

		return result;
	}
}
