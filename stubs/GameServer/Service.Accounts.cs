// Stand-in for the game's server: the account actions (login, session, profile, agreements,
// registration, devices, presence, Facebook link, friends) and the info/award/string syncs.
using System;
using System.Linq;

namespace GameServer
{
	sealed partial class Service
	{
		const int MaxDevices = 5;

		#region Login, session, profile

		/// <summary>login: &amp;email=&lt;e-mail or username&gt;&amp;password=. Checks the password register stored.</summary>
		Response Login(Query q)
		{
			string login = q["email"] ?? string.Empty;
			Account a = m_Records.FindAccount(login);
			if (a == null || a.Password != (q["password"] ?? string.Empty))
			{
				throw new Failure(login.Contains('@') ? "LOGIN_FAILED_INVALID_LOGIN_OR_PASSWORD" : "LOGIN_FAILED_INVALID_USERNAME_OR_PIN");
			}
			if (a.Auth == null)
			{
				a.Auth = Hashes.Token();
			}
			return Ok(Profile(a, true));
		}

		/// <summary>validate_session: UA, device_id. The first device is associated on its own; another one must ask (associate_device).</summary>
		Response ValidateSession(Query q)
		{
			if (q.Int("user_id") < 0)
			{
				throw new Failure("GUEST_ACCOUNT");
			}
			Account a = Session(q);
			if (q.Flag("inj"))
			{
				throw new Failure(Keys.VictimOfPiracy);
			}
			string device = q.Text("device_id");
			if (a.Devices.Count == 0)
			{
				a.Devices.Add(device);
			}
			else if (!a.Devices.Contains(device))
			{
				throw new Failure("DEVICE_NOT_ASSOCIATED");
			}
			return Ok(string.Empty);
		}

		/// <summary>sync_profile: UA [&amp;flag=country code].</summary>
		Response SyncProfile(Query q)
		{
			if (q.Int("user_id") < 0)
			{
				throw new Failure("GUEST_ACCOUNT_NOT_ALLOWED");
			}
			Account a = Session(q);
			if (!string.IsNullOrEmpty(q["flag"]))
			{
				a.Flag = q["flag"];
			}
			return Ok(Profile(a, false));
		}

		Xml Profile(Account a, bool login)
		{
			Xml x = new Xml().Open("Profile");
			if (!login)
			{
				x.El("ServerTime", ServerTime());
			}
			x.UserAccount(a, m_Records).UserPlatformStats(a);
			Rank(a, out int rank, out int total, out int tier);
			x.El("GlobalRankTier", tier).El("GlobalRank", rank).El("GlobalTotalRanked", total).El("GlobalPoints", a.TotalRankedScore);
			if (login)
			{
				x.Open("Receipts");
				foreach (SongEntry s in m_Catalog.Songs.Where(s => a.OwnedSongs.Contains(s.Id)))
				{
					x.Open("Song").El("Id", s.Id).El("ReceiptCode", SongReceipt(s, a)).Close("Song");
				}
				x.Close("Receipts").Open("UserHighScores").El("UserId", a.Id);
				foreach (Score s in m_Records.Scores.Where(s => s.UserId == a.Id))
				{
					x.Open("HighScore").El("ChartId", s.ChartId).El("Points", s.Points).El("BestGrade", s.Grade);
					x.El("Version", s.Version).El("ScoringVersion", s.ScoringVersion).Close("HighScore");
				}
				x.Close("UserHighScores");
			}
			return x.Close("Profile");
		}

		/// <summary>Global rank (1 = best, -1 unranked), accounts ranked, and tier 0 (top fifth) to 4, or -1.</summary>
		void Rank(Account a, out int rank, out int total, out int tier)
		{
			var ranking = m_Records.Ranking();
			int i = ranking.IndexOf(a);
			total = ranking.Count;
			rank = i < 0 ? -1 : i + 1;
			tier = i < 0 ? -1 : Math.Min(4, i * 5 / total);
		}

		static string SongReceipt(SongEntry s, Account a)
		{
			return Hashes.Md5(s.FileName + a.Id);
		}

		Response Logout(Query q)
		{
			Session(q).Auth = null;
			return Ok(string.Empty);
		}

		#endregion

		#region Agreements

		/// <summary>check_eula / check_terms_of_service: UA; the current agreement, or NO_ACTION_REQUIRED once accepted.</summary>
		Response CheckAgreement(Query q, Agreement agreement, Func<Account, int> accepted)
		{
			Account a = SessionOrGuest(q);
			if (a != null && accepted(a) >= agreement.Id)
			{
				throw new Failure("NO_ACTION_REQUIRED");
			}
			return Ok(new Xml().Open("Agreement").El("Id", agreement.Id).El("LegalText", agreement.LegalText).Close("Agreement"));
		}

		/// <summary>accept_eula / accept_terms_of_service: UA &amp;agreement_id= (the current one).</summary>
		Response AcceptAgreement(Query q, Agreement agreement, Action<Account, int> accept)
		{
			Account a = Session(q);
			if (q.Int("agreement_id") != agreement.Id)
			{
				throw new Failure(Keys.InvalidParameters);
			}
			accept(a, agreement.Id);
			return Ok(string.Empty);
		}

		#endregion

		#region Registration

		Response CheckRegisterCredentials(Query q)
		{
			CheckCredentials(q["username"] ?? string.Empty, q["email"] ?? string.Empty, q["password"] ?? string.Empty);
			return Ok(string.Empty);
		}

		/// <summary>register: &amp;username=&amp;email=&amp;password=&amp;newsletter=&amp;terms_id=&amp;eula_id= (the agreements accepted).</summary>
		Response Register(Query q)
		{
			string username = q["username"] ?? string.Empty, email = q["email"] ?? string.Empty, password = q["password"] ?? string.Empty;
			CheckCredentials(username, email, password);
			m_Records.Accounts.Add(new Account
			{
				Id = m_Records.NextId(),
				Username = username,
				Email = email,
				Password = password,
				Newsletter = q.Flag("newsletter"),
				Level = m_Catalog.NewAccountLevel,
				Xp = m_Catalog.NewAccountLevel * m_Catalog.NewAccountLevel,
				Flag = m_Catalog.NewAccountFlag,
				Coins = m_Catalog.NewAccountCoins,
				AcceptedTerms = (int)q.UInt("terms_id"),
				AcceptedEula = (int)q.UInt("eula_id"),
				AdQuotaReset = DateTime.UtcNow.Date.AddDays(1),
				AdRewardsLeft = (int)m_Catalog.AdDailyQuota
			});
			return Ok(string.Empty);
		}

		/// <summary>The client's limits: username 4-16 letters, digits or '_'; an e-mail address (IsEmail); password 6-127 characters.</summary>
		void CheckCredentials(string username, string email, string password)
		{
			if (username.Length < 4 || username.Length > 16 || !username.All(c => char.IsLetterOrDigit(c) || c == '_'))
			{
				throw new Failure(Keys.InvalidParameters);
			}
			if (m_Catalog.Words.Any(w => username.Contains(w, StringComparison.OrdinalIgnoreCase)))
			{
				throw new Failure("REGISTRATION_FAILED_BANNED_USER_SUB_STRING");
			}
			if (m_Records.Accounts.Any(a => Records.Same(a.Username, username)))
			{
				throw new Failure("REGISTRATION_FAILED_NAME_TAKEN");
			}
			if (!IsEmail(email))
			{
				throw new Failure("REGISTRATION_FAILED_EMAIL_FORMAT");
			}
			if (m_Records.Accounts.Any(a => Records.Same(a.Email, email)))
			{
				throw new Failure("REGISTRATION_FAILED_EMAIL_TAKEN");
			}
			if (password.Length < 6 || password.Length > 127)
			{
				throw new Failure("REGISTRATION_FAILED_PASSWORD_FORMAT");
			}
		}

		/// <summary>A plain address whose domain is a host name: labels of letters, digits and inner '-', a top level of two letters or more.</summary>
		static bool IsEmail(string email)
		{
			int at = email.IndexOf('@');
			if (email.Length > 254 || at <= 0 || at != email.LastIndexOf('@') || email.Any(char.IsWhiteSpace))
			{
				return false;
			}
			string[] labels = email.Substring(at + 1).Split('.');
			return labels.Length > 1 && labels[labels.Length - 1].Length > 1 && labels[labels.Length - 1].All(char.IsLetter)
				&& labels.All(l => l.Length > 0 && l[0] != '-' && l[l.Length - 1] != '-' && l.All(c => char.IsLetterOrDigit(c) || c == '-'));
		}

		/// <summary>recover_account: [&amp;email=]; a known e-mail succeeds (no mail is sent).</summary>
		Response RecoverAccount(Query q)
		{
			string email = q["email"];
			if (email == null || !m_Records.Accounts.Any(a => Records.Same(a.Email, email)))
			{
				throw new Failure("RECOVER_PASSWORD_INVALID_EMAIL");
			}
			return Ok(string.Empty);
		}

		#endregion

		#region Device, avatar, presence, Facebook

		Response AssociateDevice(Query q)
		{
			Account a = Session(q);
			string device = q.Text("device_id");
			if (!a.Devices.Contains(device))
			{
				if (a.Devices.Count >= MaxDevices)
				{
					throw new Failure("DEVICE_ASSOCIATION_FAILED_TOO_MANY_REQUESTS");
				}
				a.Devices.Add(device);
			}
			return Ok(string.Empty);
		}

		/// <summary>get_avatar: no account has an uploaded image here, so FILE_NOT_FOUND (ACCESS_DENIED for a guest).</summary>
		Response GetAvatar(Query q)
		{
			if (SessionOrGuest(q) == null)
			{
				throw new Failure("ACCESS_DENIED");
			}
			throw new Failure("FILE_NOT_FOUND");
		}

		/// <summary>rich_presence: UA &amp;last_status=int [&amp;last_event=text].</summary>
		Response RichPresence(Query q)
		{
			Account a = Session(q);
			a.RichPresenceStatus = q.Int("last_status");
			if (q.Has("last_event"))
			{
				a.LastEvent = q["last_event"];
			}
			return Ok(string.Empty);
		}

		/// <summary>link_facebook: UA &amp;facebook_id= (not "invalid", not another account's).</summary>
		Response LinkFacebook(Query q)
		{
			Account a = Session(q);
			string id = q.Text("facebook_id");
			if (id == "invalid" || m_Records.Accounts.Any(o => o != a && o.FacebookUserId == id))
			{
				throw new Failure(Keys.InvalidParameters);
			}
			a.FacebookUserId = id;
			return Ok(string.Empty);
		}

		#endregion

		#region Friends

		Response AddFacebookFriend(Query q)
		{
			string id = q.Text("facebook_friend_id");
			return AddFriend(q, id == "invalid" ? null : m_Records.Accounts.FirstOrDefault(a => a.FacebookUserId == id));
		}

		/// <summary>
		/// add_friend (&amp;friend=username or e-mail) / add_facebook_friend: a request, or the acceptance of the
		/// other's pending request. The relations come back in the UserAccount record of sync_profile.
		/// </summary>
		Response AddFriend(Query q, Account other)
		{
			Account a = Session(q);
			if (other == null)
			{
				throw new Failure("USER_NOT_FOUND");
			}
			if (other == a)
			{
				throw new Failure("USER_FRIENDSHIP_WITH_SELF_IS_INVALID");
			}
			Relation mine = m_Records.FindRelation(a.Id, other.Id);
			Relation theirs = m_Records.FindRelation(other.Id, a.Id);
			if ((mine != null && mine.Blocked) || (theirs != null && theirs.Blocked))
			{
				throw new Failure("USER_FRIENDSHIP_ALREADY_BLOCKED");
			}
			if (mine != null && mine.RequestPending)
			{
				throw new Failure("USER_FRIENDSHIP_ALREADY_REQUESTED");
			}
			if (mine != null && !mine.AcceptPending)
			{
				throw new Failure("USER_FRIENDSHIP_ALREADY_EXISTS");
			}
			if (mine != null)
			{
				mine.AcceptPending = false;
				theirs.RequestPending = false;
			}
			else
			{
				m_Records.Relations.Add(new Relation { Id = m_Records.NextId(), Owner = a.Id, Friend = other.Id, RequestPending = true });
				m_Records.Relations.Add(new Relation { Id = m_Records.NextId(), Owner = other.Id, Friend = a.Id, AcceptPending = true });
			}
			return Ok(string.Empty);
		}

		/// <summary>The session's relation to &amp;friend=username; USER_NOT_FOUND when there is none.</summary>
		Relation FriendRelation(Query q, out Account a)
		{
			a = Session(q);
			Account other = m_Records.FindAccount(q.Text("friend"));
			Relation mine = other == null ? null : m_Records.FindRelation(a.Id, other.Id);
			if (mine == null)
			{
				throw new Failure("USER_NOT_FOUND");
			}
			return mine;
		}

		/// <summary>remove_friend / unblock_friend: UA &amp;friend=; ends the relation (a friendship, a request either way, a block) on both sides.</summary>
		Response RemoveFriend(Query q)
		{
			Relation mine = FriendRelation(q, out Account a);
			m_Records.Relations.RemoveAll(r => (r.Owner == a.Id && r.Friend == mine.Friend) || (r.Owner == mine.Friend && r.Friend == a.Id));
			return Ok(string.Empty);
		}

		/// <summary>block_friend: UA &amp;friend=; the relation becomes a block, and the friend's side of it goes.</summary>
		Response BlockFriend(Query q)
		{
			Relation mine = FriendRelation(q, out Account a);
			mine.Blocked = true;
			mine.AcceptPending = mine.RequestPending = false;
			m_Records.Relations.RemoveAll(r => r.Owner == mine.Friend && r.Friend == a.Id);
			return Ok(string.Empty);
		}

		#endregion

		#region Info, awards

		/// <summary>sync_info: &amp;user_id=; whether a newer client exists, the ad placements, the guest agreements.</summary>
		Response SyncInfo(Query q)
		{
			Version client = ClientVersion(q);
			Xml x = Ads(new Xml().Open("Info").El("UpdateAvailable", client != null && client < m_Catalog.LatestVersion));
			x.Open("GuestEula").El("Id", m_Catalog.Eula.Id).El("LegalText", m_Catalog.Eula.LegalText).Close("GuestEula");
			x.Open("GuestTerms").El("Id", m_Catalog.Terms.Id).El("LegalText", m_Catalog.Terms.LegalText).Close("GuestTerms");
			return Ok(x.Close("Info"));
		}

		/// <summary>sync_awards: UA; the catalog's award collections, and no receipts (no collection is sold).</summary>
		Response SyncAwards(Query q)
		{
			SessionOrGuest(q);
			Xml x = new Xml().Open("Awards");
			foreach (AwardCollectionEntry c in m_Catalog.AwardCollections)
			{
				Catalog.Write(x, c);
			}
			return Ok(x.Open("Receipts").Close("Receipts").Close("Awards"));
		}

		#endregion
	}
}
