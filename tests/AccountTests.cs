using Run;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test starts a fresh program against the server and drives it only by pressing buttons
	/// and typing into fields, as a player would.
	/// </summary>
	public class AccountTests
	{
		/// <summary>A fresh start to the account options (SelectLanguage's OK).</summary>
		static Program Started()
		{
			// The account tests need the server, so the program is started online.
			Program program = new Program(offline: false);
			program.Until("SelectLanguage");
			program.Do("press BtnOK");
			program.Until("SetupAccount_Options");
			return program;
		}

		/// <summary>An account on the server, registered as the client registers one (agreements accepted).</summary>
		static void Registered(Program program, string username, string email, string password, int agreements = 1)
		{
			// Registers the account directly on the server, so the client stays on the account
			// options. The values are joined into the query as they stand, so callers pass only
			// names, emails and passwords that need no escaping.
			WWW www = new WWW(Host.Server.BaseUrl + "?action=register&username=" + username + "&email=" + email
				+ "&password=" + password + "&newsletter=0&terms_id=" + agreements + "&eula_id=" + agreements);
			// RunUntil ticks the program so the request can progress, and returns false if it
			// never completes.
			Assert.True(program.RunUntil(() => www.isDone));
			Assert.Contains("<Succeeded>", www.text);
		}

		static void FillNewAccount(Program program, string username, string email)
		{
			// Both password fields get the same value, so only the username and the email decide
			// whether the form is accepted.
			program.Do("press BtnNewAccount", "type InptUsername " + username, "type InptEmailAddress " + email,
				"type InptChoosePassword sec&ret%41", "type InptConfirmPassword sec&ret%41");
		}

		static bool Shown<T>() where T : State<T>
		{
			// Instance is null until the state's object exists, so it is checked before IsActive
			// while polling.
			return State<T>.Instance != null && State<T>.Instance.IsActive;
		}

		static string Message<T>() where T : Common_ErrorBase<T>
		{
			// Call only once the state is current; before that, Instance or its label may not be
			// set up yet.
			return State<T>.Instance.LblMessage.text;
		}

		[Fact]
		public void CreatingAnAccountGoesThroughTheAgeCheckTermsAndLicenceAndLogsIn()
		{
			using (Program program = Started())
			{
				FillNewAccount(program, "ann_1", "ann@example.com");
				program.Do("press BtnRegister");
				program.Until("AccountSettings_CreateAccountVerifyAge");
				program.Do("press BtnOldEnough");
				program.Until("AccountSettings_ShowTermsOfService");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("AccountSettings_ShowEndUserLicenceAgreement");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("AccountSettings_CreateAccountSucceeded");
				program.Do("press BtnOK");
				// The main menu comes only after the update that runs after login, hence the
				// longer limit.
				program.Until("MainMenu", 20f);

				UserAccountMgr account = SubSystem<UserAccountMgr>.Instance;
				Assert.False(account.IsGuest);
				Assert.Equal("ann_1", account.Username);
				// The new account's experience lies within its level's range, from LevelFactor to
				// NextLevelFactor.
				Assert.InRange(account.Experience, account.LevelFactor, account.NextLevelFactor);
			}
		}

		[Fact]
		public void ATakenNameOrAMalformedEmailIsRefusedWithItsMessage()
		{
			using (Program program = Started())
			{
				// The name is taken on the server before the form is sent, so only the server can
				// refuse it.
				Registered(program, "ann_1", "ann@example.com", "secret12");
				FillNewAccount(program, "ann_1", "bob@example.com");
				program.Do("press BtnRegister");
				program.Until("AccountSettings_CheckNewAccountCredentialsFailed");
				Assert.Equal("The user name ann_1 is already taken.", Message<AccountSettings_CheckNewAccountCredentialsFailed>());
				program.Do("press BtnOK");
				program.Until("AccountSettings_NewAccount");

				program.Do("type InptUsername bob_2", "type InptEmailAddress bob@example");
				// An address with no dot after the @ is refused by the form itself: Register stays
				// disabled.
				Assert.False(State<AccountSettings_NewAccount>.Instance.BtnRegister.Enabled);
				// An underscore in the domain passes the form's check and is refused by the server
				// instead. The wait lets the button's cooldown pass.
				program.Do("type InptEmailAddress bob@exa_mple.com", "wait 0.3", "press BtnRegister");
				program.Until("AccountSettings_CheckNewAccountCredentialsFailed");
				Assert.Equal(Localize.GetText("REGISTRATION_FAILED_EMAIL_FORMAT"), Message<AccountSettings_CheckNewAccountCredentialsFailed>());
			}
		}

		[Fact]
		public void AWrongPasswordShowsItsErrorAndReturnsToTheFormTheRightOneLogsIn()
		{
			using (Program program = Started())
			{
				Registered(program, "ann_1", "ann@example.com", "secret");
				program.Do("press BtnExistingAccount");
				Assert.Equal(Localize.GetText("PASSWORD_LBL"), State<AccountSettings_Login>.Instance.InptPassword.Button.Label.text);
				program.Do( "type InptEmailAddress ann@example.com", "type InptPassword wrong1", "press BtnLogin");
				program.Until("AccountSettings_LoginFailed");
				Assert.Equal(Localize.GetText("LOGIN_FAILED_INVALID_LOGIN_OR_PASSWORD"), Message<AccountSettings_LoginFailed>());
				// A failed login leaves no request pending, so the form can be sent again.
				Assert.False(SubSystem<UserAccountMgr>.Instance.StatusPending);
				program.Do("press BtnOK");
				program.Until("AccountSettings_Login");

				// Only the password is retyped; the form keeps the email from the failed attempt.
				program.Do("type InptPassword secret", "wait 0.3", "press BtnLogin");
				program.Until("MainMenu", 20f);
				Assert.False(SubSystem<UserAccountMgr>.Instance.IsGuest);
				Assert.Equal("ann_1", SubSystem<UserAccountMgr>.Instance.Username);
			}
		}

		[Fact]
		public void AnAccountWithAgreementsNotYetAcceptedAcceptsThemAtLogin()
		{
			using (Program program = Started())
			{
				// With 0 for both agreements, login has to pass through the terms and the licence
				// before the main menu.
				Registered(program, "ann_1", "ann@example.com", "secret12", 0);
				program.Do("press BtnExistingAccount", "type InptEmailAddress ann@example.com", "type InptPassword secret12", "press BtnLogin");
				program.Until("AccountSettings_ShowTermsOfService");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("AccountSettings_ShowEndUserLicenceAgreement");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("MainMenu", 20f);
				Assert.False(SubSystem<UserAccountMgr>.Instance.IsGuest);
			}
		}

		[Fact]
		public void RecoveringAPasswordRefusesAnUnknownEmailAndSucceedsForAKnownOne()
		{
			using (Program program = Started())
			{
				Registered(program, "ann_1", "ann@example.com", "secret12");
				program.Do("press BtnExistingAccount", "press BtnRecoverPassword", "type InptEmailAddress nobody@example.com", "press BtnRecover");
				program.Until("AccountSettings_RecoverPasswordFailed");
				Assert.Equal(Localize.GetText("RECOVER_PASSWORD_INVALID_EMAIL"), Message<AccountSettings_RecoverPasswordFailed>());
				program.Do("press BtnOK");
				program.Until("AccountSettings_RecoverPassword");

				program.Do("type InptEmailAddress ann@example.com", "wait 0.3", "press BtnRecover");
				program.Until("AccountSettings_RecoverPasswordSucceeded");
				Assert.Equal("A new password was sent to ann@example.com.", Message<AccountSettings_RecoverPasswordSucceeded>());
				program.Do("press BtnOK");
				program.Until("AccountSettings_Login");
			}
		}

		[Fact]
		public void AGuestAcceptsTheGuestTermsAndLicenceOnceAndASecondStartDoesNotShowThem()
		{
			string dataPath;
			using (Program program = Started())
			{
				// The second start reuses this data path, so it reads what the guest accepted
				// here.
				dataPath = program.DataPath;
				program.Do("press BtnPlayAsGuest", "wait 0.3", "press BtnYes");
				program.Until("AccountSettings_GuestAccountVerifyAge");
				program.Do("press BtnOldEnough");
				program.Until("AccountSettings_ShowGuestTermsOfService");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("AccountSettings_ShowGuestEndUserLicenceAgreement");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("MainMenu", 20f);
				Assert.True(SubSystem<UserAccountMgr>.Instance.IsGuest);
			}

			using (Program program = new Program(dataPath, offline: false))
			{
				bool asked = false;
				Assert.True(program.RunUntil(() =>
				{
					// asked is ORed on every polled frame, so a question shown only briefly is
					// still caught before the main menu appears.
					asked |= Shown<AccountSettings_GuestAccountVerifyAge>() || Shown<AccountSettings_ShowGuestTermsOfService>()
						|| Shown<AccountSettings_ShowGuestEndUserLicenceAgreement>();
					return State<MainMenu>.Instance != null && State<MainMenu>.Instance.IsActive;
				}, 20f));
				Assert.False(asked);
			}
		}

		[Fact]
		public void DecliningTheTermsAsksFirstNoShowsThemAgainYesReturnsToTheForm()
		{
			using (Program program = Started())
			{
				FillNewAccount(program, "ann_1", "ann@example.com");
				program.Do("press BtnRegister");
				program.Until("AccountSettings_CreateAccountVerifyAge");
				program.Do("press BtnOldEnough");
				program.Until("AccountSettings_ShowTermsOfService");
				program.Do("press BtnBack");
				program.Until("AccountSettings_PromptDeclineTermsOfService");
				Assert.Equal(Localize.GetText("DECLINE_AGREEMENT_MSG"), State<AccountSettings_PromptDeclineTermsOfService>.Instance.LblMessage.text);
				program.Do("press BtnNo");
				program.Until("AccountSettings_ShowTermsOfService");
				// After returning to the terms, the wait lets Back's cooldown pass before it is
				// pressed again.
				program.Do("wait 0.3", "press BtnBack", "press BtnYes");
				program.Until("AccountSettings_NewAccount");
				// The setup still waits on the account settings, so declining the terms leaves the
				// account flow open at the form.
				Assert.True(State<SetupAccount_WaitForAccountSettings>.Instance.IsActive);
			}
		}

		[Fact]
		public void AGuestWhoDeclinesTheGuestTermsIsSentBackToTheAccountOptions()
		{
			using (Program program = Started())
			{
				program.Do("press BtnPlayAsGuest", "wait 0.3", "press BtnYes");
				program.Until("AccountSettings_GuestAccountVerifyAge");
				program.Do("press BtnOldEnough");
				program.Until("AccountSettings_ShowGuestTermsOfService");
				program.Do("press BtnBack", "press BtnYes");
				program.Until("SetupAccount_Options");
				// A declined guest agreement ends the account settings and goes back to
				// SetupAccount's options.
				Assert.True(State<SetupAccount>.Instance.IsActive);
			}
		}
	}
}
