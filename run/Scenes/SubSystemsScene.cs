// Scene "SubSystems": one object per manager, with the inspector values the code reads. Values left out
// keep the defaults the code gives them. The managers' references into the HUD (GameplayMgr's playspace
// and note prefabs, BackgroundEffectMgr's cameras) are set when the HUD loads (HUDScene.cs).
using System.Linq;
using System.Reflection;
using BackgroundEffect;
using TouchScript;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildSubSystems()
		{
			Transform root = Obj("SubSystems").transform;
			Add<DataStoreMgr>(Obj("DataStoreMgr", root));
			Add<DebugMgr>(Obj("DebugMgr", root));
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
			BuildAudio(root);
			Add<UserAccountMgr>(Obj("UserAccountMgr", root), u =>
			{
				u.DefaultAvatar = new Texture2D(128, 128) { name = "DefaultAvatar" };
				u.GlobalRankTiers = Enumerable.Range(0, 22).Select(tier => "RankTier" + tier.ToString("00")).ToArray();
				u.DefaultUnranked = "RankTierUnranked";
			});
			Add<AdsMgr>(Obj("AdsMgr", root), a =>
			{
				a.AdMobBannerAdsID = "ADMOB-BANNER";
				a.AdMobInterstisialsAdsID = "ADMOB-INTERSTITIAL";
				a.UnityAdsID = "UNITYADS";
				a.ChartBoostAsID = "CHARTBOOST";
				a.InMobiID = "INMOBI";
			});
			Add<AwardsMgr>(Obj("AwardsMgr", root));
			Add<HighScoreMgr>(Obj("HighScoreMgr", root));
			Add<TransactionMgr>(Obj("TransactionMgr", root));
			GameObject social = Obj("SocialMgr", root);
			Add<TwitterSNSListener>(social);
			Add<SocialMgr>(social);
			GameObject input = Obj("InputMgr", root);
			TouchScriptNGUI touchScript = Add<TouchScriptNGUI>(input);
			Add<InputMgr>(input, i => i.TouchScript = touchScript);
			Add<LibraryMgr>(Obj("LibraryMgr", root), l =>
			{
				l.coverShader = Shader.Find("Unlit/Texture");
				l.LoadingCoverResource = new Texture2D(256, 256) { name = "LoadingCover" };
			});
			Add<DownloadMgr>(Obj("DownloadMgr", root));
			Add<SrchMgr>(Obj("SrchMgr", root));
			Add<VisualizationMgr>(Obj("VisualizationMgr", root));
			Add<GameplayMgr>(Obj("GameplayMgr", root), GameplayTables);
			Add<BackgroundEffectMgr>(Obj("BackgroundEffectMgr", root), b =>
			{
				b.FullScreenFXCameras = new Camera[0];
				b.Styles = new[]
				{
					BackgroundStyle("Objects", Manager.Scene.RedCubes),
					BackgroundStyle("Particles", Manager.Scene.Hexagons),
				};
			});
		}

		/// <summary>
		/// GameplayMgr's tables in plain form: points by seconds off the beat (the playspace's perfect,
		/// good and early/late half-windows) and by distance from the note's centre (0 centre, 1 edge);
		/// grades by the share of the most points, ascending; no scaling of the input window by BPM; one
		/// life bar for every difficulty.
		/// </summary>
		static void GameplayTables(GameplayMgr g)
		{
			g.TapTimingPoints = Points(0.05f, 100, 0.1f, 50, 0.3f, 10);
			g.TapPositionPoints = Points(0.5f, 100, 1f, 50);
			g.HoldTickPositionPoints = Points(0.5f, 10, 1f, 5);
			g.HoldReleaseTimingPoints = Points(0.05f, 100, 0.1f, 50, 0.15f, 10);
			g.HoldReleasePositionPoints = Points(0.5f, 100, 1f, 50);
			g.InputResponseTimeScales = new[] { new InputResponseTimeScale { bpm = 0f, scale = 1f } };
			g.GradingScale = new[]
			{
				Grade(0.5f, ChartGrade.C),
				Grade(0.6f, ChartGrade.B),
				Grade(0.7f, ChartGrade.A),
				Grade(0.8f, ChartGrade.UniStar),
				Grade(0.85f, ChartGrade.DuStar),
				Grade(0.9f, ChartGrade.TriStar),
				Grade(0.95f, ChartGrade.QuadStar),
				Grade(0.98f, ChartGrade.QuintStar),
				Grade(1f, ChartGrade.HexStar),
			};
			g.EasyMode = Lifebar();
			g.HardMode = Lifebar();
			g.MasterMode = Lifebar();
			g.BossMode = Lifebar();
			g.NoteSkins = new GameObject[0];
		}

		/// <summary>Divisions from pairs of (range, points).</summary>
		static PointDivision[] Points(params object[] pairs)
		{
			PointDivision[] divisions = new PointDivision[pairs.Length / 2];
			for (int i = 0; i < divisions.Length; i++)
			{
				divisions[i] = new PointDivision { range = (float)pairs[2 * i], points = (int)pairs[2 * i + 1] };
			}
			return divisions;
		}

		static GradeScale Grade(float scale, ChartGrade grade)
		{
			return new GradeScale { scale = scale, grade = grade };
		}

		/// <summary>Life from 0 to 1, starting half full; a miss takes a tenth, at most a fifth a second.</summary>
		static LifebarSettings Lifebar()
		{
			return new LifebarSettings
			{
				StartingLife = 0.5f,
				TotalLife = 1f,
				MissLifeDrop = 0.1f,
				HitLifeGain = 0.02f,
				PerfectLifeGain = 0.04f,
				TickLifeGain = 0.01f,
				TickLifeDrop = 0.02f,
				MaxLifeDropPerClampInterval = 0.2f,
				LifeDropClampInterval = 1f,
			};
		}

		/// <summary>A background allowed at every level of detail and as a random pick.</summary>
		static BackgroundEffectStyle BackgroundStyle(string name, Manager.Scene scene)
		{
			return new BackgroundEffectStyle
			{
				Name = name,
				Background = scene,
				LowLOD = true,
				MediumLOD = true,
				HighLOD = true,
				VeryHighLOD = true,
				AllowAsRandom = true,
			};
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
