/*
 * Holds the announcer's voice lines as public AnnouncerCue fields, grouped by screen: title,
 * difficulty and login, song select, gameplay, results and tutorial. Callers name a line with a
 * Cue enum value, and Play(Cue) runs a switch that maps that value to one field and calls that
 * field's Play. Nothing in this class assigns the fields, so they must be set from outside before
 * Play is called. Update forwards to the static AnnouncerCue.Tick, so any timing the cues share
 * lives in AnnouncerCue and not in this bank. The fields from XpUp onward have no Cue member and
 * can only be played through the field itself.
 */
using UnityEngine;

/// <summary>
/// Gets its members from SFXBank. The only members declared here are the enum, the cue fields,
/// Update and Play.
/// </summary>
public class AnnouncerSFX : SFXBank {
	/// <summary>
	/// The members are numbered implicitly from 0 in declaration order. Adding a member in the
	/// middle shifts the number of every later member, so any place that stores a Cue as an int
	/// would then pick a different line. Play links members to fields only through its switch, not
	/// by matching names, so a new member needs its own case there.
	/// </summary>
	public enum Cue {
		TitleScreen_AttractCue,
		TitleScreen_StartGameCue,
		SelectDifficultyCue,
		LoginDialogOpenedCue,
		LoginSucceededCue,
		LoginFailedCue,

		
		/// <summary>
		/// The Difficuly spelling is the real member name, and the matching fields and switch cases
		/// use the same spelling. Renaming one side means renaming all three.
		/// </summary>
		DifficulyEasyCue,
		DifficulyHardCue,
		DifficulyMasterCue,
		DifficulyWildCue,
		DifficultyLockedCue,

		/// <summary>
		/// The confirmed cues mirror the four selection cues above, with one per difficulty.
		/// DifficultyLocked has no confirmed form.
		/// </summary>
		DifficulyEasyConfirmedCue,
		DifficulyHardConfirmedCue,
		DifficulyMasterConfirmedCue,
		DifficulyWildConfirmedCue,
		
		/// <summary>
		/// Three stage cues cover the first, middle and final song picks.
		/// </summary>
		SongSelectFirstStageCue,
		SongSelectMiddleStageCue,
		SongSelectFinalStageCue,
		
		/// <summary>
		/// There are seven sort cues, one for each sort key, and each maps one-to-one to a field of
		/// the same stem.
		/// </summary>
		SortByArtistCue,
		SortByBPMCue,
		SortByDateCue,
		SortByDifficultyCue,
		SortByTitleCue,
		SortByPopularityCue,
		SortByGenreCue,
		
		SongDetailsEnterCue,
		SongInfoCue,
		OptionsCue,
		GlobalScoresCue,

		/// <summary>
		/// These nine guidance members map to the Guidance_ fields with the same stem after the Cue
		/// suffix is removed.
		/// </summary>
		Guidance_LowHealthCue,
		Guidance_SongSelectCue,
		Guidance_TapMissCue,
		Guidance_HoldNoteMissCue,
		Guidance_FollowNoteMissCue,
		Guidance_PerfectPlacementCue,
		Guidance_BadPlacementCue,
		Guidance_LateTimingCue,
		Guidance_EarlyTimingCue,
		
		LoadingCue,
		GetReadyCue,

		GoCue,
		FailedCue,
		
		/// <summary>
		/// The thirty combo members run from 50 to 1500 in steps of 50 and sit next to each other.
		/// Adding k to Combo50Cue therefore gives the cue for a combo of 50 × (k + 1). For example,
		/// Combo50Cue + 6 gives Combo350Cue. That arithmetic only holds while no member is inserted
		/// inside this run.
		/// </summary>
		Combo50Cue,
		Combo100Cue,
		Combo150Cue,
		Combo200Cue,
		Combo250Cue,
		Combo300Cue,
		Combo350Cue,
		Combo400Cue,
		Combo450Cue,
		Combo500Cue,
		Combo550Cue,
		Combo600Cue,
		Combo650Cue,
		Combo700Cue,
		Combo750Cue,
		Combo800Cue,
		Combo850Cue,
		Combo900Cue,
		Combo950Cue,
		Combo1000Cue,
		Combo1050Cue,
		Combo1100Cue,
		Combo1150Cue,
		Combo1200Cue,
		Combo1250Cue,
		Combo1300Cue,
		Combo1350Cue,
		Combo1400Cue,
		Combo1450Cue,
		Combo1500Cue,

		/// <summary>
		/// The lifebar thresholds are one below-or-at band at 25% and three at-or-above bands at
		/// 50%, 75% and 100%.
		/// </summary>
		ComboContinuingCue,
		ComboBrokenCue,
		FullComboCue,
		Lifebar25PctOrLessCue,
		Lifebar50PctOrMoreCue,
		Lifebar75PctOrMoreCue,
		Lifebar100PctCue,

		
		/// <summary>
		/// The grade cues run from E up to A and then through six star grades. NewRecord follows
		/// them as a separate cue.
		/// </summary>
		ResultsScreenCue,
		GradeECue,
		GradeDCue,
		GradeCCue,
		GradeBCue,
		GradeACue,
		GradeUniStarCue,
		GradeDuStarCue,
		GradeTriStarCue,
		GradeQuadStarCue,
		GradeQuintStarCue,
		GradeHexStarCue,
		NewRecordCue,
		
		Tutorial_IntroCue,
		Tutorial_PlacementCue,
		Tutorial_TapNotesCue,
		Tutorial_OmniNotesCue,
		Tutorial_MultiTapNotesCue,
		/// <summary>
		/// This member is spelled Holde, but its switch case plays the field Tutorial_HoldNotes.
		/// </summary>
		Tutorial_HoldeNotesCue,
		Tutorial_FollowNotesCue,
		Tutorial_MovingNotesCue,
		Tutorial_LifeBarCue,
		Tutorial_OutroCue,
		
		/// <summary>
		/// This is the last Cue member. The switch in Play has a case for it, and every field
		/// declared after LevelUp has no Cue member.
		/// </summary>
		LevelUpCue,
	}

	//title screen
	public AnnouncerCue TitleScreen_Attract;
	public AnnouncerCue TitleScreen_StartGame;

	//difficulty
	public AnnouncerCue SelectDifficulty;
	public AnnouncerCue LoginDialogOpened;
	public AnnouncerCue LoginSucceeded;
	public AnnouncerCue LoginFailed;

	/// <summary>
	/// There is one field for each member of the difficulty group of Cue. The switch pairs them by
	/// hand, so the field names carry the same Difficuly spelling.
	/// </summary>
	public AnnouncerCue  DifficulyEasy;
	public AnnouncerCue  DifficulyHard;
	public AnnouncerCue  DifficulyMaster;
	public AnnouncerCue  DifficulyWild;
	public AnnouncerCue  DifficultyLocked;

	public AnnouncerCue  DifficulyEasyConfirmed;
	public AnnouncerCue  DifficulyHardConfirmed;
	public AnnouncerCue  DifficulyMasterConfirmed;
	public AnnouncerCue  DifficulyWildConfirmed;


	//song select
	public AnnouncerCue SongSelectFirstStage;
	public AnnouncerCue SongSelectMiddleStage;
	public AnnouncerCue SongSelectFinalStage;

	public AnnouncerCue SortByArtist;
	public AnnouncerCue SortByBPM;
	public AnnouncerCue SortByDate;
	public AnnouncerCue SortByDifficulty;
	public AnnouncerCue SortByTitle;
	public AnnouncerCue SortByPopularity;
	public AnnouncerCue SortByGenre;

	public AnnouncerCue SongDetailsEnter;
	public AnnouncerCue SongInfo;
	public AnnouncerCue Options;
	public AnnouncerCue GlobalScores;

	public AnnouncerCue Guidance_LowHealth;
	public AnnouncerCue Guidance_SongSelect;
	public AnnouncerCue Guidance_TapMiss;
	public AnnouncerCue Guidance_HoldNoteMiss;
	public AnnouncerCue Guidance_FollowNoteMiss;
	public AnnouncerCue Guidance_PerfectPlacement;
	public AnnouncerCue Guidance_BadPlacement;
	public AnnouncerCue Guidance_LateTiming;
	public AnnouncerCue Guidance_EarlyTiming;




	public AnnouncerCue Loading;
	public AnnouncerCue GetReady;

	public AnnouncerCue Go;
	public AnnouncerCue Failed;

	//song gameplay
	public AnnouncerCue Combo50;
	/// <summary>
	/// Together with Combo50 above, these thirty fields match the thirty combo members of Cue
	/// one-to-one.
	/// </summary>
	public AnnouncerCue Combo100;
	public AnnouncerCue Combo150;
	public AnnouncerCue Combo200;
	public AnnouncerCue Combo250;
	public AnnouncerCue Combo300;
	public AnnouncerCue Combo350;
	public AnnouncerCue Combo400;
	public AnnouncerCue Combo450;
	public AnnouncerCue Combo500;
	public AnnouncerCue Combo550;
	public AnnouncerCue Combo600;
	public AnnouncerCue Combo650;
	public AnnouncerCue Combo700;
	public AnnouncerCue Combo750;
	public AnnouncerCue Combo800;
	public AnnouncerCue Combo850;
	public AnnouncerCue Combo900;
	public AnnouncerCue Combo950;
	public AnnouncerCue Combo1000;
	public AnnouncerCue Combo1050;
	public AnnouncerCue Combo1100;
	public AnnouncerCue Combo1150;
	public AnnouncerCue Combo1200;
	public AnnouncerCue Combo1250;
	public AnnouncerCue Combo1300;
	public AnnouncerCue Combo1350;
	public AnnouncerCue Combo1400;
	public AnnouncerCue Combo1450;
	public AnnouncerCue Combo1500;

	public AnnouncerCue ComboContinuing;
	public AnnouncerCue ComboBroken;
	public AnnouncerCue FullCombo;
	public AnnouncerCue Lifebar25PctOrLess;
	public AnnouncerCue Lifebar50PctOrMore;
	public AnnouncerCue Lifebar75PctOrMore;
	public AnnouncerCue Lifebar100Pct;
	
	//song results
	public AnnouncerCue ResultsScreen;
	public AnnouncerCue GradeE;
	public AnnouncerCue GradeD;
	public AnnouncerCue GradeC;
	public AnnouncerCue GradeB;
	public AnnouncerCue GradeA;
	public AnnouncerCue GradeUniStar;
	public AnnouncerCue GradeDuStar;
	public AnnouncerCue GradeTriStar;
	public AnnouncerCue GradeQuadStar;
	public AnnouncerCue GradeQuintStar;
	public AnnouncerCue GradeHexStar;
	public AnnouncerCue NewRecord;


	//tutorial
	public AnnouncerCue Tutorial_Intro;
	public AnnouncerCue Tutorial_Placement;
	public AnnouncerCue Tutorial_TapNotes;
	/// <summary>
	/// The field is spelled Tutorail, and the case for Cue.Tutorial_OmniNotesCue plays it.
	/// </summary>
	public AnnouncerCue Tutorail_OmniNotes;
	public AnnouncerCue Tutorial_MultiTapNotes;
	public AnnouncerCue Tutorial_HoldNotes;
	public AnnouncerCue Tutorial_FollowNotes;
	public AnnouncerCue Tutorial_MovingNotes;
	public AnnouncerCue Tutorial_LifeBar;
	public AnnouncerCue Tutorial_Outro;

	public AnnouncerCue LevelUp;
	/// <summary>
	/// From here to TransactionDenied, the fields have no Cue member and no case in Play. They are
	/// played only by calling Play on the field directly.
	/// </summary>
	public AnnouncerCue XpUp;
	public AnnouncerCue RankUp;
	public AnnouncerCue RankDown;
	public AnnouncerCue BeginSyncAndUpdate;
	public AnnouncerCue BeginSongUpdate;
	public AnnouncerCue SettingsMenu;
	public AnnouncerCue SelectLanaguage;
	public AnnouncerCue Attnetion;
	public AnnouncerCue AreYouSure;
	public AnnouncerCue Warning;
	public AnnouncerCue Abort;
	public AnnouncerCue Cancel;
	public AnnouncerCue TryAgain;
	public AnnouncerCue PleaseWait;
	public AnnouncerCue DownloadComplete;
	public AnnouncerCue SkipUpdates;
	public AnnouncerCue Awards;
	public AnnouncerCue Share;
	public AnnouncerCue AutoShare;
	public AnnouncerCue NewAccount;
	public AnnouncerCue AccoutnInfo;
	public AnnouncerCue PromptBuyPremiumContent;
	public AnnouncerCue PromptBuySubscriptionContent;
	public AnnouncerCue ShopOpened;
	public AnnouncerCue ShopBuyCoins;
	public AnnouncerCue ShopBuySubscription;
	public AnnouncerCue TransactionAccepted;
	public AnnouncerCue TransactionDenied;


	/// <summary>
	/// Nothing else in this class drives the cues over time. Every timed behaviour of a cue depends
	/// on Tick being reached through this method.
	/// </summary>
	public void Update(){
		// Tick is called on the AnnouncerCue type, not on a field. If more than one AnnouncerSFX
		// runs Update, Tick runs once for each of them per round of calls.
		AnnouncerCue.Tick();
	}



	/// <summary>
	/// Looks up the field that belongs to the given Cue and calls its Play. The switch has no
	/// default case, so a value outside the declared members, such as an int cast to Cue, matches
	/// nothing. In that case Play returns without playing anything and without raising an error.
	/// </summary>
	public void Play(Cue cue){
		// Each case calls only that field's Play and then breaks, so one call triggers at most one
		// line. For example, Cue.GradeBCue reaches only GradeB.Play().
		switch(cue){
		//title screen
		case Cue.TitleScreen_AttractCue: 								TitleScreen_Attract.Play( ); break;
		// The call goes straight to the field. Which field runs depends only on the case label,
		// not on the field's name.
		case Cue.TitleScreen_StartGameCue: 							TitleScreen_StartGame.Play( ); break;

		//difficulty
		case Cue.SelectDifficultyCue: 									SelectDifficulty.Play( ); break;
		case Cue.LoginDialogOpenedCue: 									LoginDialogOpened.Play( ); break;
		case Cue.LoginSucceededCue: 										LoginSucceeded.Play( ); break;
		case Cue.LoginFailedCue: 										LoginFailed.Play( ); break;

		case Cue.DifficulyEasyCue: 										DifficulyEasy.Play( ); break;
		case Cue.DifficulyHardCue: 										DifficulyHard.Play( ); break;
		case Cue.DifficulyMasterCue: 									DifficulyMaster.Play( ); break;
		case Cue.DifficulyWildCue: 										DifficulyWild.Play( ); break;
		case Cue.DifficultyLockedCue: 									DifficultyLocked.Play( ); break;
									
		case Cue.DifficulyEasyConfirmedCue: 							DifficulyEasyConfirmed.Play( ); break;
		case Cue.DifficulyHardConfirmedCue: 							DifficulyHardConfirmed.Play( ); break;
		case Cue.DifficulyMasterConfirmedCue: 							DifficulyMasterConfirmed.Play( ); break;
		case Cue.DifficulyWildConfirmedCue: 							DifficulyWildConfirmed.Play( ); break;

		//song select							
		case Cue.SongSelectFirstStageCue: 								SongSelectFirstStage.Play( ); break;
		case Cue.SongSelectMiddleStageCue: 								SongSelectMiddleStage.Play( ); break;
		case Cue.SongSelectFinalStageCue: 								SongSelectFinalStage.Play( ); break;

		case Cue.SortByArtistCue: 										SortByArtist.Play( ); break;
		case Cue.SortByBPMCue: 											SortByBPM.Play( ); break;
		case Cue.SortByDateCue: 										SortByDate.Play( ); break;
		case Cue.SortByDifficultyCue: 									SortByDifficulty.Play( ); break;
		case Cue.SortByTitleCue: 										SortByTitle.Play( ); break;
		case Cue.SortByPopularityCue: 									SortByPopularity.Play( ); break;
		case Cue.SortByGenreCue: 										SortByGenre.Play( ); break;

		case Cue.SongDetailsEnterCue: 									SongDetailsEnter.Play( ); break;
		case Cue.SongInfoCue: 											SongInfo.Play( ); break;
		case Cue.OptionsCue: 											Options.Play( ); break;		
		case Cue.GlobalScoresCue: 										GlobalScores.Play( ); break;

		case Cue.Guidance_LowHealthCue: 								Guidance_LowHealth.Play( ); break;	
		case Cue.Guidance_SongSelectCue: 								Guidance_SongSelect.Play( ); break;	
		case Cue.Guidance_TapMissCue: 									Guidance_TapMiss.Play( ); break;	
		case Cue.Guidance_HoldNoteMissCue: 								Guidance_HoldNoteMiss.Play( ); break;	
		case Cue.Guidance_FollowNoteMissCue: 							Guidance_FollowNoteMiss.Play( ); break;	
		case Cue.Guidance_PerfectPlacementCue: 							Guidance_PerfectPlacement.Play( ); break;	
		case Cue.Guidance_BadPlacementCue: 								Guidance_BadPlacement.Play( ); break;	
		case Cue.Guidance_LateTimingCue: 								Guidance_LateTiming.Play( ); break;	
		case Cue.Guidance_EarlyTimingCue: 								Guidance_EarlyTiming.Play( ); break;	
													
													
		case Cue.LoadingCue: 											Loading.Play( ); break;
		case Cue.GetReadyCue: 											GetReady.Play( ); break;
													
		case Cue.GoCue: 												Go.Play( ); break;
		case Cue.FailedCue: 											Failed.Play( ); break;
															
		// Each combo case calls the field with the same number. For example, Combo1000Cue plays
		// Combo1000, and nothing here works out a threshold from a live combo count.
		case Cue.Combo50Cue: 											Combo50.Play( ); break;
		case Cue.Combo100Cue: 											Combo100.Play( ); break;
		case Cue.Combo150Cue: 											Combo150.Play( ); break;
		case Cue.Combo200Cue: 											Combo200.Play( ); break;
		case Cue.Combo250Cue: 											Combo250.Play( ); break;
		case Cue.Combo300Cue: 											Combo300.Play( ); break;
		case Cue.Combo350Cue: 											Combo350.Play( ); break;
		case Cue.Combo400Cue: 											Combo400.Play( ); break;
		case Cue.Combo450Cue: 											Combo450.Play( ); break;
		case Cue.Combo500Cue: 											Combo500.Play( ); break;
		case Cue.Combo550Cue: 											Combo550.Play( ); break;
		case Cue.Combo600Cue: 											Combo600.Play( ); break;
		case Cue.Combo650Cue: 											Combo650.Play( ); break;
		case Cue.Combo700Cue: 											Combo700.Play( ); break;
		case Cue.Combo750Cue: 											Combo750.Play( ); break;
		case Cue.Combo800Cue: 											Combo800.Play( ); break;
		case Cue.Combo850Cue: 											Combo850.Play( ); break;
		case Cue.Combo900Cue: 											Combo900.Play( ); break;
		case Cue.Combo950Cue: 											Combo950.Play( ); break;
		case Cue.Combo1000Cue: 											Combo1000.Play( ); break;
		case Cue.Combo1050Cue: 											Combo1050.Play( ); break;
		case Cue.Combo1100Cue: 											Combo1100.Play( ); break;
		case Cue.Combo1150Cue: 											Combo1150.Play( ); break;
		case Cue.Combo1200Cue: 											Combo1200.Play( ); break;
		case Cue.Combo1250Cue: 											Combo1250.Play( ); break;
		case Cue.Combo1300Cue: 											Combo1300.Play( ); break;
		case Cue.Combo1350Cue: 											Combo1350.Play( ); break;
		case Cue.Combo1400Cue: 											Combo1400.Play( ); break;
		case Cue.Combo1450Cue: 											Combo1450.Play( ); break;
		case Cue.Combo1500Cue: 											Combo1500.Play( ); break;
		
		case Cue.ComboContinuingCue: 									ComboContinuing.Play( ); break;
		case Cue.ComboBrokenCue: 										ComboBroken.Play( ); break;
		case Cue.FullComboCue: 											FullCombo.Play( ); break;
		case Cue.Lifebar25PctOrLessCue: 								Lifebar25PctOrLess.Play( ); break;
		case Cue.Lifebar50PctOrMoreCue: 								Lifebar50PctOrMore.Play( ); break;
		case Cue.Lifebar75PctOrMoreCue: 								Lifebar75PctOrMore.Play( ); break;
		case Cue.Lifebar100PctCue: 										Lifebar100Pct.Play( ); break;
		
		//song results			
		case Cue.ResultsScreenCue: 										ResultsScreen.Play( ); break;
		case Cue.GradeECue: 											GradeE.Play( ); break;
		case Cue.GradeDCue: 											GradeD.Play( ); break;
		case Cue.GradeCCue: 											GradeC.Play( ); break;
		case Cue.GradeBCue: 											GradeB.Play( ); break;
		case Cue.GradeACue: 											GradeA.Play( ); break;
		case Cue.GradeUniStarCue: 										GradeUniStar.Play( ); break;
		case Cue.GradeDuStarCue: 										GradeDuStar.Play( ); break;
		case Cue.GradeTriStarCue: 										GradeTriStar.Play( ); break;
		case Cue.GradeQuadStarCue: 										GradeQuadStar.Play( ); break;
		case Cue.GradeQuintStarCue: 									GradeQuintStar.Play( ); break;
		case Cue.GradeHexStarCue: 										GradeHexStar.Play( ); break;
		case Cue.NewRecordCue: 											NewRecord.Play( ); break;
													
		//tutorial									
		case Cue.Tutorial_IntroCue: 									Tutorial_Intro.Play( ); break;
		case Cue.Tutorial_PlacementCue: 								Tutorial_Placement.Play( ); break;
		case Cue.Tutorial_TapNotesCue: 									Tutorial_TapNotes.Play( ); break;
		// The member name is spelled Tutorial and the field name is spelled Tutorail. This case is
		// the only link between them.
		case Cue.Tutorial_OmniNotesCue: 								Tutorail_OmniNotes.Play( ); break;
		case Cue.Tutorial_MultiTapNotesCue: 							Tutorial_MultiTapNotes.Play( ); break;
		// The member Tutorial_HoldeNotesCue plays the field Tutorial_HoldNotes. This case is the
		// only link between the two spellings.
		case Cue.Tutorial_HoldeNotesCue: 								Tutorial_HoldNotes.Play( ); break;
		case Cue.Tutorial_FollowNotesCue: 								Tutorial_FollowNotes.Play( ); break;
		case Cue.Tutorial_MovingNotesCue: 								Tutorial_MovingNotes.Play( ); break;
		case Cue.Tutorial_LifeBarCue: 									Tutorial_LifeBar.Play( ); break;
		case Cue.Tutorial_OutroCue: 									Tutorial_Outro.Play( ); break;
		
		// LevelUpCue is the last case, matching the last Cue member. Cues such as XpUp or RankUp
		// would each need a new Cue member and a new case here before Play could reach them.
		case Cue.LevelUpCue: 											LevelUp.Play( ); break;
		}

	}
}
