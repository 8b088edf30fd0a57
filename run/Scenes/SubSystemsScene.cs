// Scene "SubSystems": one object per manager, with the inspector values the code reads.
using System.Reflection;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildSubSystems()
		{
			Transform root = Obj("SubSystems").transform;
			Add<DataStoreMgr>(Obj("DataStoreMgr", root));
			Add<AnalyticsMgr>(Obj("AnalyticsMgr", root), a =>
			{
				a.GoogleAnalyticsTracker = "UA-TRACKER";
				a.GoogleAnalyticsBackupTracker = "UA-BACKUP";
			});
			Add<ConnectionMgr>(Obj("ConnectionMgr", root), c =>
			{
				c.host = Host.ServerHost;
				c.Request = GameServer.Server.RequestPath;
				c.SimulateOfflineMode = false;
			});
			Add<UserAccountMgr>(Obj("UserAccountMgr", root));
			BuildAudio(root);
		}

		/// <summary>AudioMgr with its three banks, every cue holding one silent clip.</summary>
		static void BuildAudio(Transform root)
		{
			AudioMgr audio = Add<AudioMgr>(Obj("AudioMgr", root));
			audio.SFX = Add<SystemSFX>(Obj("SystemSFX", audio.transform), SilentCues);
			audio.Announcer = Add<AnnouncerSFX>(Obj("AnnouncerSFX", audio.transform), SilentCues);
			audio.MusicLoops = Add<SystemLoops>(Obj("SystemLoops", audio.transform), SilentCues);
		}

		static void SilentCues(SFXBank bank)
		{
			foreach (FieldInfo field in bank.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (typeof(SoundCue).IsAssignableFrom(field.FieldType))
				{
					SoundCue cue = (SoundCue)field.GetValue(bank) ?? (SoundCue)System.Activator.CreateInstance(field.FieldType);
					cue.Clips = new[] { AudioClip.Create(field.Name, 44100, 2, 44100, false, false) };
					field.SetValue(bank, cue);
				}
			}
		}
	}
}
