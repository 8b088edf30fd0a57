/*
 * Runs the results screen as a state: it shows either the run just played or a saved best-score
 * chart passed in through Configure. Every Result* property reads from bestScoreChart when one is
 * set, otherwise from GameplayMgr's current score, chart and song. Init builds the labels and
 * buttons as delegates over those properties, so their text follows the active source. EnterState
 * resets the leader panel, triggers ads and sets up high scores; for a fresh play it also starts
 * the announcer, moves SubSM to the auto-post delay, logs analytics and updates stats and awards.
 * ExitState clears bestScoreChart and returns SubSM to its base sub-state, so Configure must be
 * called again before each review of a best score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Results state that drives the sub-machine SubSM for its panels (base, rankings, share options,
/// auto-post delay) and hands off to ParentSM for continue and replay.
/// </summary>
public class Results_Ready : State<Results_Ready>
{
   /// <summary>
   /// Sub-machine for panels inside the results screen; the rankings, continue and back actions act
   /// only while it is in Results_Ready_Base, and ExitState sends it back there.
   /// </summary>
   public StateMachine SubSM;
   /// <summary>
   /// Outer machine; ShowContinueState and DoReplay move it to Results_Continue or Results_Replay.
   /// </summary>
   public StateMachine ParentSM;

   /// <summary>
   /// Each Label2 here is built in Init from a delegate that returns its text, and stays null until
   /// Init has run.
   /// </summary>
   public Label2 LblWindowTitle;

   public Label2 LblSongTitle;
   public Label2 LblSongSubTitle;
   public Label2 LblSongArtist;
   public Label2 LblDifficulty;
   public Label2 LblLevel;
   public Label2 LblPlacement;
   public Label2 LblTiming;
   public Label2 LblNotesHit;
   public Label2 LblNotesHitValue;
   public Label2 LblMaxCombo;
   public Label2 LblMaxComboValue;
   public Label2 LblScoreGain;
   public Label2 LblScoreGainValue;
   public Label2 LblTotalScore;
   public Label2 LblTotalScoreValue;

   /// <summary>
   /// Buttons are created in Init, each with a text label and a press handler.
   /// </summary>
   public Btn BtnRankingPopup;
   public Btn BtnShare;
   public Btn BtnContinue;
   public Btn BtnReplay;
   
   public Label2 LblNewRecord; //green: only displayed when you beat your record

   public Label2 LblOtherUserTitle;
   public Label2 LblOtherUserName;
   public Label2 LblOtherUserScore;
   /// <summary>
   /// Seconds between automatic switches of the leader panel in Update; EnterState also loads the
   /// timer with this value, so the first switch comes after one full period.
   /// </summary>
   public float RotateScoreTime = 5.0f;
   /// <summary>
   /// Lets the player flip the leader panel by hand, which also ends automatic rotation for this
   /// visit.
   /// </summary>
   public Btn BtnChangeOtherUser;

   /// <summary>
   /// Which leader the other-user labels and CurrentLeaderCountry show; EnterState resets it to
   /// GlobalLeader.
   /// </summary>
   OtherUserState internalState = OtherUserState.GlobalLeader;
   /// <summary>
   /// When non-null, every Result* property reads from this chart instead of GameplayMgr. Set by
   /// Configure and cleared in ExitState.
   /// </summary>
   Chart bestScoreChart;
   /// <summary>
   /// Counts down by frame time in Update; when it drops below zero the panel flips and the timer
   /// reloads from RotateScoreTime.
   /// </summary>
   float rotateScoreTimer = 0.0f;
   /// <summary>
   /// Set by BtnChangeOtherUser and cleared in EnterState; while true, Update still runs the timer
   /// but no longer flips the panel.
   /// </summary>
   bool ResultsScreenChanged = false;

   protected uint sessionCounter = 0;
   protected bool reusedAutoScore = false;
   /// <summary>
   /// Backing field is reusedAutoScore; EnterState resets it to false on each entry, and nothing in
   /// this class sets it to true.
   /// </summary>
   public bool AutoShareProcessed
   {
      get { return reusedAutoScore; }
      set { reusedAutoScore = value; }
   }

   /// <summary>
   /// Flag country of the leader currently in the panel; any state other than the two leaders falls
   /// back to Country.Code.WD.
   /// </summary>
   public Country.Code CurrentLeaderCountry
   {
      get
      {
         switch (internalState)
         {
            case OtherUserState.GlobalLeader:
               return CurrentGlobalLeaderFlag;
            case OtherUserState.FriendLeader:
               return CurrentFriendLeaderFlag;
            default:
               return Country.Code.WD;
         }
      }
   }

   /// <summary>
   /// Builds every label and button; base.Init runs first. The delegates capture this instance, so
   /// they read bestScoreChart, internalState and GameplayMgr each time they are evaluated.
   /// </summary>
   public override void Init( StateMachine sm )
   {
      base.Init( sm );

      LblWindowTitle = new Label2( delegate
      {
         return Localize.GetText( "SONG_RESULTS_TITLE" );
      } );

      LblNotesHit = new Label2( delegate
      {
         return Localize.GetText( "RESULTS_NOTES_HIT_LBL" );
      } );
      
      LblMaxCombo = new Label2( delegate
      {
         return Localize.GetText( "RESULTS_MAX_COMBO_LBL" );
      } );
      
      // Blank while reviewing a saved best score, because the gain is only shown after a fresh
      // play. The value label below follows the same rule.
      LblScoreGain = new Label2( delegate
      {
         if ( bestScoreChart != null )
            return string.Empty;
         return Localize.GetText( "RESULTS_SCORE_GAIN_LBL" );
      } );

      LblTotalScore = new Label2( delegate
      {
         return Localize.GetText("RESULTS_TOTAL_SCORE_LBL");
      } );
       
      // ResultTapHitPercentage is a fraction; for example 0.9234 becomes 92.34 and is shown as
      // "92.34%".
      LblNotesHitValue = new Label2( delegate
      {
         return ( 100.0f * ResultTapHitPercentage ).ToString( "0.00" ) + "%";
      } );
      
      // The "#,###0" pattern groups thousands with the current culture's separator, for example
      // 12345 gives "12,345"; a value of 0 still prints "0".
      LblMaxComboValue = new Label2( delegate
      {
         return string.Format( "{0:#,###0}", ResultMaxCombo );
      } );
      
      LblScoreGainValue = new Label2( delegate
      {
         if ( bestScoreChart != null )
            return string.Empty;
         return string.Format( "{0:#,###0}", ResultScoreGain );
      } );

      LblTotalScoreValue = new Label2( delegate
      {
         return string.Format( "{0:#,###0}", ResultTotalScore );
      } );

      // Title, subtitle and artist come from ResultSongData and are blank when it is null.
      LblSongTitle = new Label2(delegate
                             {
                                if( ResultSongData != null )
                                {
                                   return ResultSongData.Title2;
                                }
                                
                                return string.Empty;
                             });

      LblSongSubTitle = new Label2( delegate
      {
         if ( ResultSongData != null )
         {
            return ResultSongData.SubTitle;
         }

         return string.Empty;
      } );
      
      LblSongArtist = new Label2(delegate
                              {
                                 if( ResultSongData != null )
                                 {
                                    return ResultSongData.Artist2;
                                 }
                                 
                                 return string.Empty;
                              });
      
      // Custom and any difficulty not listed show a blank label.
      LblDifficulty = new Label2(delegate
                              {
                                 switch ( ResultDifficulty )
                                 {
                                    case Song.Difficulty.Easy:
                                       return Localize.GetText("DIFFICULTY_EASY");
                                    case Song.Difficulty.Hard:
                                       return Localize.GetText("DIFFICULTY_HARD");
                                    case Song.Difficulty.Master:
                                       return Localize.GetText("DIFFICULTY_MASTER");
                                    case Song.Difficulty.Wild:
                                       return Localize.GetText("DIFFICULTY_WILD");
                                    case Song.Difficulty.Custom:
                                       return string.Empty;
                                    default:
                                       return string.Empty;
                                 }
                              });
      
      // Shows ResultChart's ClearCount as text when song data exists, otherwise a blank label.
      LblLevel = new Label2(delegate
                         {
                            if( ResultSongData != null )
                            {
                               return ResultChart.ClearCount.ToString();
                            }
                            
                            return string.Empty;
                         });
      
      // The localized template's "{1}" placeholder is replaced with the percentage, for example
      // ResultTiming 0.875 yields "87.50%". Placement below works the same way.
      LblTiming = new Label2(delegate
                          {
                             return Localize.GetText("RESULTS_TIMING_LBL").Replace("{1}", ( 100.0f * ResultTiming ).ToString( "0.00" ) + "%");
                          });

      LblPlacement = new Label2(delegate
                             {
                                return Localize.GetText("RESULTS_PLACEMENT_LBL").Replace("{1}", ( 100.0f * ResultPlacement ).ToString( "0.00" ) + "%");
                             });
      
      LblNewRecord = new Label2( delegate
                              {
                                 return Localize.GetText( "NEW_RECORD_LBL" );
                              } );

      // Acts only while SubSM is in the base sub-state and ConnectionMgr reports it can connect.
      // It then opens the friend or global rankings, matching the leader panel now shown. In every
      // other case it plays the error sound.
      BtnRankingPopup = new Btn(new Label2(delegate
                                          {
                                             return Localize.GetText( "RANKINGS_LBL" );
                                          } ),
                           delegate( Btn btn )
                           {
                              if ( SubSM.GetCurrentState() == Results_Ready_Base.Instance && SubSystem< ConnectionMgr >.Instance.CanConnect )
                              {
                                 if (internalState == OtherUserState.FriendLeader)
                                 {
                                    SubSM.GotoState(Results_Ready_SongFriendRankings.Instance);
                                 }
                                 else
                                 {
                                    SubSM.GotoState( Results_Ready_SongGlobalRankings.Instance );
                                 }
                              }
                              else
                              {
                                 SubSystem< AudioMgr >.Instance.SFX.Error.Play();
                              }
                           });

      // Plays the confirm cue and moves SubSM to the share options with no sub-state or connection
      // check.
      BtnShare = new Btn(new Label2(delegate
                                          {
                                             return Localize.GetText( "SHARE_BTN" );
                                          } ),
                           delegate( Btn btn )
                           {
                              SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.Yes;
                              cue.Play();
                              SubSM.GotoState(Results_Ready_ShareOptions.Instance);
                           } );

      // Continue delegates to OnStartPressed, which ignores the press unless the base sub-state is
      // active.
      BtnContinue = new Btn(new Label2(delegate
                                    {
                                       return Localize.GetText("CONTINUE_BTN");
                                    }),
                            delegate( Btn btn )
                            {
                               OnStartPressed();
                            });

      // This button carries the BACK_BTN text and calls OnBackPressed, which leads to DoReplay.
      BtnReplay = new Btn( new Label2( delegate
                                          {
                                             return Localize.GetText( "BACK_BTN" );
                                        }),
                            delegate( Btn btn )
                            {
                               OnBackPressed();
                            });
      
      // The title, name and score labels all switch on internalState, so one flip of that field
      // changes all three together.
      LblOtherUserTitle = new Label2( delegate
                                   {
                                      switch ( internalState )
                                      {
                                         case OtherUserState.GlobalLeader:
                                            return Localize.GetText( "GLOBAL_LEADER_LBL" );
                                         case OtherUserState.FriendLeader:
                                            return Localize.GetText( "FRIEND_LEADER_LBL" );
                                         default:
                                            return string.Empty;
                                      }
                                   } );
      
      LblOtherUserName = new Label2( delegate
                                  {
                                     switch ( internalState )
                                     {
                                        case OtherUserState.GlobalLeader:
                                           return DisplayGlobalLeader();
                                        case OtherUserState.FriendLeader:
                                           return DisplayFriendLeader();
                                        default:
                                           return string.Empty;
                                     }
                                  } );
      
      LblOtherUserScore = new Label2( delegate
                                   {
                                      switch ( internalState )
                                      {
                                         case OtherUserState.GlobalLeader:
                                            return DisplayGlobalLeaderScore();
                                         case OtherUserState.FriendLeader:
                                            return DisplayFriendLeaderScore();
                                         default:
                                            return string.Empty;
                                      }
                                   } );

      // The button text is a fixed literal rather than a Localize key.
      BtnChangeOtherUser = new Btn(new Label2(delegate
                                   {
                                       return "Rivals";
                                   } ),
                                   delegate( Btn btn )
                                   {
                                      SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange;
                                      cue.Play();

                                      // Toggles between the two leaders; any other value resets to
                                      // GlobalLeader.
                                      switch ( internalState )
                                      {
                                         case OtherUserState.GlobalLeader:
                                            internalState = OtherUserState.FriendLeader;
                                            break;
                                         case OtherUserState.FriendLeader:
                                            internalState = OtherUserState.GlobalLeader;
                                            break;
                                         default:
                                            internalState = OtherUserState.GlobalLeader;
                                            break;
                                      }

                                     // Stops automatic rotation in Update until the next
                                     // EnterState.
                                     ResultsScreenChanged = true;
                                   });
   }

   /// <summary>
   /// Gives the loading text while the chart refreshes, otherwise Rank1Name when it is non-empty.
   /// With no network, no chart or an empty name, it falls back to NO_LEADER when online and
   /// LEADER_OFFLINE_MODE when offline.
   /// </summary>
   private string DisplayGlobalLeader()
   {
      if ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable )
      {
         if ( ResultChart != null )
         {
            if ( ResultChart.IsScoreRefreshing )
               return Localize.GetText( "LOADING_SCORE" );

            if ( !String.IsNullOrEmpty( ResultChart.Rank1Name ) )
               return ResultChart.Rank1Name;
         }
      }

      return ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable ) ? Localize.GetText( "NO_LEADER" ) : Localize.GetText( "LEADER_OFFLINE_MODE" );
   }

   /// <summary>
   /// Returns WD when offline, when no chart exists or while the chart refreshes; otherwise
   /// Rank1Country.
   /// </summary>
   private Country.Code CurrentGlobalLeaderFlag
   {
      get
      {
         if ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable )
         {
            if ( ResultChart != null )
            {
               if ( ResultChart.IsScoreRefreshing )
                  return Country.Code.WD;

               return ResultChart.Rank1Country;
            }
         }
         return Country.Code.WD;
      }
   }

   /// <summary>
   /// Rank1Points is formatted with the invariant culture, so 1234567 always shows as "1,234,567",
   /// unlike the current-culture labels in Init. Without network or chart it shows the "--"
   /// localization key.
   /// </summary>
   private string DisplayGlobalLeaderScore()
   {
      if ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable )
      {
         if ( ResultChart != null )
         {
            if ( ResultChart.IsScoreRefreshing )
               return Localize.GetText( "LOADING_SCORE" );

            uint score = ResultChart.Rank1Points;
            
            return score.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
         }
      }
      return Localize.GetText("--");
   }

   /// <summary>
   /// Same as the global flag but from Rank2Country; guest accounts always get WD.
   /// </summary>
   private Country.Code CurrentFriendLeaderFlag
   {
      get
      {
         if ( !SubSystem<UserAccountMgr>.Instance.IsGuest )
         {
            if ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable )
            {
               if ( ResultChart != null )
               {
                  if ( ResultChart.IsScoreRefreshing )
                     return Country.Code.WD;

                  return ResultChart.Rank2Country;
               }
            }
         }
         return Country.Code.WD;
      }
   }

   /// <summary>
   /// Mirrors DisplayGlobalLeader using Rank2Name, but a guest skips the chart entirely and gets
   /// NO_LEADER when online or LEADER_OFFLINE_MODE when offline.
   /// </summary>
   private string DisplayFriendLeader()
   {
      if ( !SubSystem<UserAccountMgr>.Instance.IsGuest )
      {
         if ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable )
         {
            if ( ResultChart != null )
            {
               if ( ResultChart.IsScoreRefreshing )
                  return Localize.GetText( "LOADING_SCORE" );
               
               if ( !String.IsNullOrEmpty( ResultChart.Rank2Name ) )
                  return  ResultChart.Rank2Name;
            }
         }
      }
      
      return SubSystem< ConnectionMgr >.Instance.IsNetworkAvailable ? Localize.GetText( "NO_LEADER" ) : Localize.GetText( "LEADER_OFFLINE_MODE" );
   }

   /// <summary>
   /// Mirrors DisplayGlobalLeaderScore with Rank2Points; guests always get the "--" text.
   /// </summary>
   private string DisplayFriendLeaderScore()
   {
      if ( !SubSystem<UserAccountMgr>.Instance.IsGuest )
      {
         if ( SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable )
         {
            if ( ResultChart != null )
            {
               if ( ResultChart.IsScoreRefreshing )
                  return Localize.GetText( "LOADING_SCORE" );

               uint score = ResultChart.Rank2Points;

               return score.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
            }
         }
      }
      return Localize.GetText("--");
   }

   /// <summary>
   /// True while a saved best-score chart is being reviewed; EnterState uses it to choose between
   /// review mode and fresh-play mode.
   /// </summary>
   public bool HasBestScoreChart
   {
      get
      {
         return ExtentionMethods.NotNull(bestScoreChart);
      }
   }

   /// <summary>
   /// Call before the state is entered to review a saved best score. Passing null leaves fresh-play
   /// mode. ExitState clears the field, so the setting lasts for one visit only.
   /// </summary>
   public void Configure( Chart bestScoreChart )
   {
      this.bestScoreChart = bestScoreChart;
   }

   /// <summary>
   /// Every Result* property below follows this pattern: read the field from bestScoreChart when it
   /// is set, else from GameplayMgr's current score or chart.
   /// </summary>
   public Song ResultSong
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.LinkedSong;
         }

         return SubSystem< GameplayMgr >.Instance.CurrentScore.chart.LinkedSong;
      }
   }

   public Song.Difficulty ResultDifficulty
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.SelectedDifficulty;
         }

         return SubSystem< GameplayMgr >.Instance.CurrentScore.chart.SelectedDifficulty;
      }
   }
      
   public uint ResultTapHits
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.TapHits;
         }

         return SubSystem<GameplayMgr>.Instance.CurrentScore.tapHits;
      }
   }
   
   public float ResultTapHitPercentage
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.TapHitsPercentage;
         }

         return SubSystem< GameplayMgr >.Instance.CurrentScore.tapHitPercentage;
      }
   }
   
   public uint ResultMaxCombo
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.MaxCombo;
         }

         return SubSystem< GameplayMgr >.Instance.CurrentScore.maxCombo;
      }
   }

   public bool IsRankingLocked
   {
      get { return false; }
   }
   
   /// <summary>
   /// This is the prior best, not this run's score: BestPointsPrior in review mode,
   /// GameplayMgr.PriorBestScore otherwise. ResultScoreGain and IsNewRecord measure against it.
   /// </summary>
   public uint ResultScore
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.BestPointsPrior;
         }
         
         return SubSystem< GameplayMgr >.Instance.PriorBestScore.points;
      }
   }
   
   /// <summary>
   /// This run's points, or the saved BestPoints in review mode.
   /// </summary>
   public uint ResultTotalScore
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.BestPoints;
         }
         
         return SubSystem< GameplayMgr >.Instance.CurrentScore.points;
      }
   }
   
   public float ResultTiming
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.Timing;
         }
         
         return SubSystem< GameplayMgr >.Instance.CurrentScore.timing;
      }
   }
   
   public float ResultEarlyTiming
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.EarlyTiming;
         }
         
         return SubSystem< GameplayMgr >.Instance.CurrentScore.earlyTiming;
      }
   }
   
   public float ResultLateTiming
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.LateTiming;
         }
         
         return SubSystem< GameplayMgr >.Instance.CurrentScore.lateTiming;
      }
   }
   
   public float ResultPlacement
   {
      get
      {
         if ( ExtentionMethods.NotNull( bestScoreChart ) )
         {
            return bestScoreChart.Placement;
         }
         
         return SubSystem< GameplayMgr >.Instance.CurrentScore.placement;
      }
   }
   
      /// <summary>
      /// True only for a fresh play that beat a non-zero prior best. For example, prior 40000 and
      /// total 50000 gives true, while prior 0 and total 50000 gives false even though the gain is
      /// 50000.
      /// </summary>
      public bool IsNewRecord
      {
         get
         {
            if ( ExtentionMethods.Null( bestScoreChart ) )
            {
               if ( ResultScoreGain > 0 )
               {
                  if ( ResultScore != 0 )
                  {
                     return true;
                  }
               }
            }
        
            return false;
         }
      }

      /// <summary>
      /// True when the prior best read by ResultScore is zero.
      /// </summary>
      public bool HasNoScore
      {
         get
         {
            return ResultScore == 0;
         }
      }
      
      public ChartGrade ResultGrade
      {
         get
         {
            if ( ExtentionMethods.NotNull( bestScoreChart ) )
            {
               return bestScoreChart.BestGrade;
            }
            
            return SubSystem<GameplayMgr>.Instance.CurrentScore.grade;
         }
      }

      /// <summary>
      /// In fresh-play mode this is GameplayMgr.CurrentSong, whereas ResultSong reads the current
      /// score's chart.LinkedSong.
      /// </summary>
      public Song ResultSongData
      {
         get
         {
            if ( ExtentionMethods.NotNull( bestScoreChart ) )
            {
               return bestScoreChart.LinkedSong;
            }
            
            return SubSystem<GameplayMgr>.Instance.CurrentSong;
         }
      }

      /// <summary>
      /// Feeds the leaderboard fields, ClearCount, SetupHighScores and RefreshScoreInfo; in
      /// fresh-play mode it is GameplayMgr.CurrentChart.
      /// </summary>
      public Chart ResultChart
      {
         get
         {
            if ( ExtentionMethods.NotNull( bestScoreChart ) )
            {
               return bestScoreChart;
            }
            
            return SubSystem< GameplayMgr >.Instance.CurrentChart;
         }
      }
      
      /// <summary>
      /// Null when there is no song data.
      /// </summary>
      public Texture2D ResultJacket
      {
         get
         {
            if ( ResultSongData != null )
               return ResultSongData.CoverTexture;

            return null;
         }
      }
   
      /// <summary>
      /// Clamped at zero because unsigned subtraction would wrap around. For example, total 52000
      /// and prior 50000 gives 2000, while total 48000 and prior 50000 gives 0.
      /// </summary>
      public uint ResultScoreGain
      {
         get
         {
            if ( ResultTotalScore > ResultScore )
               return ResultTotalScore - ResultScore;
            return 0;
         }
      }

   /// <summary>
   /// Automatic rotation happens only for guest accounts; other accounts return right after
   /// base.Update, and their timer does not run. For guests the timer keeps counting after a manual
   /// change, but the panel no longer flips.
   /// </summary>
   protected override void Update()
   {
      base.Update();
      if ( !SubSystem<UserAccountMgr>.Instance.IsGuest )
         return;

      rotateScoreTimer -= Time.deltaTime;

      if ( !ResultsScreenChanged )
      {
         if ( rotateScoreTimer < 0.0f )
         {
            rotateScoreTimer = RotateScoreTime;
            switch ( internalState )
            {
               case OtherUserState.GlobalLeader:
                  internalState = OtherUserState.FriendLeader;
                  break;
               case OtherUserState.FriendLeader:
                  internalState = OtherUserState.GlobalLeader;
                  break;
            }
         }
      }
   }

   /// <summary>
   /// Seconds PlayResultsAnnouncer waits before its first cue.
   /// </summary>
   protected float rotateInterval = 0.5f;

   /// <summary>
   /// Started from EnterState only in fresh-play mode. After the delay it plays the results cue,
   /// then the new-record cue if earned, then one grade cue. Failed plays GradeE, and grades not
   /// listed play nothing.
   /// </summary>
   protected IEnumerator PlayResultsAnnouncer()
   {
      yield return new WaitForSeconds( rotateInterval );

      SubSystem< AudioMgr >.Instance.Announcer.ResultsScreen.Play();
      
      if ( IsNewRecord )
      {
         SubSystem< AudioMgr >.Instance.Announcer.NewRecord.Play();
      }
      
      switch ( ResultGrade )
      {
         case ChartGrade.A:
            SubSystem< AudioMgr >.Instance.Announcer.GradeA.Play();
            break;
         case ChartGrade.Failed:
            SubSystem< AudioMgr >.Instance.Announcer.GradeE.Play();
            break;
         case ChartGrade.B:
            SubSystem< AudioMgr >.Instance.Announcer.GradeB.Play();
            break;
         case ChartGrade.C:
            SubSystem< AudioMgr >.Instance.Announcer.GradeC.Play();
            break;
         case ChartGrade.QuintStar:
            SubSystem< AudioMgr >.Instance.Announcer.GradeQuintStar.Play();
            break;
         case ChartGrade.QuadStar:
            SubSystem< AudioMgr >.Instance.Announcer.GradeQuadStar.Play();
            break;
         case ChartGrade.D:
            SubSystem< AudioMgr >.Instance.Announcer.GradeD.Play();
            break;
         case ChartGrade.HexStar:
            SubSystem< AudioMgr >.Instance.Announcer.GradeHexStar.Play();
            break;
         case ChartGrade.TriStar:
            SubSystem< AudioMgr >.Instance.Announcer.GradeTriStar.Play();
            break;
         case ChartGrade.UniStar:
            SubSystem< AudioMgr >.Instance.Announcer.GradeUniStar.Play();
            break;
         case ChartGrade.DuStar:
            SubSystem< AudioMgr >.Instance.Announcer.GradeDuStar.Play();
            break;
      }
   }


   /// <summary>
   /// Virtual so a subclass can pick another target; it is reached only through OnStartPressed's
   /// base sub-state check.
   /// </summary>
   protected virtual void ShowContinueState()
   {
      ParentSM.GotoState( Results_Continue.Instance );
   }
   
   /// <summary>
   /// Virtual like ShowContinueState; it is reached only through OnBackPressed's base sub-state
   /// check.
   /// </summary>
   protected virtual void DoReplay()
   {
      ParentSM.GotoState( Results_Replay.Instance );
   }

      /// <summary>
      /// Resets the leader panel and rotation, triggers ads with a tag that differs by mode, clears
      /// AutoShareProcessed and sets up high scores, all before base.EnterState. The fresh-play
      /// work follows. RefreshScoreInfo runs last in both modes, and while the chart reports
      /// IsScoreRefreshing the leader labels show LOADING_SCORE.
      /// </summary>
      public override void EnterState( StateBase priorState )
      {
         ResultsScreenChanged = false;
         internalState = OtherUserState.GlobalLeader;
         rotateScoreTimer = RotateScoreTime;
         if ( HasBestScoreChart )
         {
            SubSystem<AdsMgr>.Instance.TriggerAds("Results_Ready.EnterState.BestScoreMode", true, false);
         }
         else
         {
            StartCoroutine( PlayResultsAnnouncer() );
            SubSystem<AdsMgr>.Instance.TriggerAds("Results_Ready.EnterState", true, false);
         }
         AutoShareProcessed = false;
         SubSystem<HighScoreMgr>.Instance.SetupHighScores(ResultChart);

         base.EnterState( priorState );

         if(!HasBestScoreChart)
         {
            // Leaving the base sub-state here means Continue, Back and Rankings ignore presses
            // until SubSM returns to Results_Ready_Base.
            SubSM.GotoState(Results_Ready_AutoPostDelay.Instance);
            // Safe to read GameplayMgr directly here, because this branch runs only when
            // bestScoreChart is null. Tutorial runs send no analytics but still update the stats
            // and awards below.
            if ( SubSystem< GameplayMgr >.Instance.CurrentChart.LinkedSong.ContentType2 != Song.ContentType.Tutorial )
            {
               // Each event carries the user id as custom dimension 1. The song file name and
               // difficulty text are the category and action, and the label names the metric.
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("SongPlayed").SetEventAction(ResultSong.FileName).SetEventLabel(ResultDifficulty.ToString()).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("DifficultyPlayed").SetEventAction(ResultDifficulty.ToString()).SetEventLabel(ResultSong.FileName).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("ScoringVersion").SetEventValue((long)ResultChart.Variant).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("Points").SetEventValue(ResultTotalScore).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("Grade").SetEventValue((int)ResultGrade).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("MaxCombo").SetEventValue(ResultMaxCombo).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               // Several metrics read CurrentScore directly and send fractions as floored whole
               // percents, for example 0.9876 times 100 floors to 98.
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("TapHitsPercentage").SetEventValue(Mathf.FloorToInt(SubSystem<GameplayMgr>.Instance.CurrentScore.tapHitPercentage * 100.0f)).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("TapHits").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.tapHits).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("TapsHitPerfect").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.tapsHitPerfect).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("TapsHitGood").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.tapsHitGood).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("TapHitEarly").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.tapHitEarly).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("TapHitLate").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.tapHitLate).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               // The early and late timing values are floored after scaling by 100 in the same
               // way, for example 0.337 is sent as 33.
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("EarlyTiming").SetEventValue(Mathf.FloorToInt(SubSystem< GameplayMgr >.Instance.CurrentScore.earlyTiming * 100)).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("LateTiming").SetEventValue(Mathf.FloorToInt(SubSystem<GameplayMgr>.Instance.CurrentScore.lateTiming * 100)).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("HoldTicksHit").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.holdTicksHit).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("HoldTicksMissed").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.holdTicksMissed).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("PointsFromHoldTickPosition").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.pointsFromHoldTickPosition).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("PointsFromTapPosition").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.pointsFromTapPosition).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("PointsFromTapTiming").SetEventValue(SubSystem<GameplayMgr>.Instance.CurrentScore.pointsFromTapTiming).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
               // Sent only when IsNewRecord holds, with the point gain as its value.
               if (IsNewRecord)
               SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(ResultSong.FileName).SetEventAction(ResultDifficulty.ToString()).SetEventLabel("NewRecord").SetEventValue(ResultScoreGain).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
            }

            // These stats are written for every fresh play, tutorials included; the unsigned gain
            // and combo are cast to int.
            SubSystem< UserAccountMgr >.Instance.Stats.LastPlayedGrade = ResultGrade;
            SubSystem< UserAccountMgr >.Instance.Stats.LastPlayedEarlyTiming = ResultEarlyTiming;
            SubSystem< UserAccountMgr >.Instance.Stats.LastPlayedLateTiming = ResultLateTiming;
            SubSystem< UserAccountMgr >.Instance.Stats.LastPlayedImprovedPoints = (int)ResultScoreGain;
            SubSystem< UserAccountMgr >.Instance.Stats.LastPlayedMaxCombo = (int)ResultMaxCombo;
            SubSystem< UserAccountMgr >.Instance.Stats.LastPlayedPlacement = ResultPlacement;
            // Runs after the Stats fields above are written.
            SubSystem< AwardsMgr >.Instance.CheckAwards(AwardCheckTriggers.OnResults);
         }

         ResultChart.RefreshScoreInfo();
   }

   public override void ExitState( StateBase nextState )
   {
      // Must run before bestScoreChart is cleared below. Only results of a song just played advance
      // the rate-app cycle; reviewing a saved best score does not.
      if ( bestScoreChart == null )
      {
         SubSystem<UserAccountMgr>.Instance.RateAppCountCycle();
      }
      
      // Cleared so the next entry defaults to fresh-play mode unless Configure is called again.
      bestScoreChart = null;
      
      // Returns SubSM to its base sub-state before base.ExitState runs.
      SubSM.GotoState( Results_Ready_Base.Instance );

      base.ExitState( nextState );
   }
      
   /// <summary>
   /// Ignores the press unless the base sub-state is active; otherwise it plays the back cue and
   /// calls DoReplay.
   /// </summary>
   protected void OnBackPressed()
   {
      if ( Results_Ready_Base.Instance.IsActive )
      {
         SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.Back;
         cue.Play();

         DoReplay();
      }
   }
   
   /// <summary>
   /// Same check as OnBackPressed, but plays the start cue and calls ShowContinueState.
   /// </summary>
   protected void OnStartPressed()
   {
      if ( Results_Ready_Base.Instance.IsActive )
      {
         SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.Start;
         cue.Play();

         ShowContinueState();
      }
   }

   /// <summary>
   /// The two leaders the panel can show; the toggle and Update flip between them.
   /// </summary>
   private enum OtherUserState
   {
      GlobalLeader = 0,
      FriendLeader = 1,
   }
}
