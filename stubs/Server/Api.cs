// Game server stand-in (not the real server), written from the client's calls in src/.
// This file: the in-memory state and one handler per endpoint. Each reply has the shape and the
// keys its caller in src/ reads (bare arrays or objects, "return" or "result", as that caller
// expects), and it is computed from the request and the state. Master data comes from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
	sealed class Api
	{
		// Keys kept on a user but never sent to the client.
		static readonly string[] PrivateUserKeys = { "MAC_ADDRESS", "USER_PASSWORD", "PLAYED_DATE", "PLAYED_TODAY" };

		readonly JsonObject newUser;
		readonly string guestPrefix;
		readonly Dictionary<string, string> feedbackTypes = new Dictionary<string, string>();

		// Master data.
		readonly List<JsonObject> holdemRooms, shootoutRooms, sitngoRooms, shop, events, news, achievements, dailyMissions;

		// State.
		readonly List<JsonObject> users, friends, messages;
		readonly List<JsonObject> vipRooms = new List<JsonObject>();
		readonly List<JsonObject> feedback = new List<JsonObject>();
		readonly List<JsonObject> userEvents = new List<JsonObject>();
		readonly List<JsonObject> inventory = new List<JsonObject>();
		readonly List<JsonObject> payments = new List<JsonObject>();
		readonly HashSet<string> userAchievements = new HashSet<string>();          // "user|achieve"
		readonly Dictionary<string, string> missionClaims = new Dictionary<string, string>(); // "user|mission" -> date
		readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
		readonly Dictionary<string, int> counters = new Dictionary<string, int>();

		readonly Dictionary<string, Func<Request, Reply>> userEndpoints;
		readonly Dictionary<string, Func<Request, Reply>> masterEndpoints;

		public Api(JsonObject seed)
		{
			newUser = seed["newUser"].AsObject();
			guestPrefix = S(seed["guestNamePrefix"]) ?? "Guest ";
			if (seed["feedbackTypes"] is JsonObject types)
				foreach (var kv in types)
					feedbackTypes[kv.Key] = S(kv.Value);

			holdemRooms = List(seed, "holdemRooms");
			shootoutRooms = List(seed, "shootoutRooms");
			sitngoRooms = List(seed, "sitngoRooms");
			shop = List(seed, "shop");
			events = List(seed, "events");
			news = List(seed, "news");
			achievements = List(seed, "achievements");
			dailyMissions = List(seed, "dailyMissions");
			friends = List(seed, "friends");
			messages = List(seed, "messages");
			// Seeded users take the new-user defaults for every key they do not set. A seeded
			// PLAYED_TODAY counts the hands played on the day the server starts.
			users = List(seed, "users").Select(u =>
			{
				if (u.ContainsKey("PLAYED_TODAY"))
					u["PLAYED_DATE"] = Today();
				foreach (var kv in newUser)
					if (!u.ContainsKey(kv.Key))
						u[kv.Key] = kv.Value?.DeepClone();
				return u;
			}).ToList();

			InitCounter("U", users, "USER_ID");
			InitCounter("M", messages, "MESSAGE_ID");

			userEndpoints = new Dictionary<string, Func<Request, Reply>>
			{
				["login"] = Login,
				["create_user"] = CreateUser,
				["profile"] = Profile,
				["upload_photo_profile"] = UploadPhotoProfile,
				["logout"] = Logout,
				["user_accumulation_score"] = UserAccumulationScore,
				["set_user_language"] = SetUserLanguage,
				["send_bonus"] = SendBonus,
				["set_user_soundmute"] = r => SetSetting(r, "sound_mute_setting", "SOUND_MUTE_SETTING", 1, 2),
				["set_user_sit_automatic"] = r => SetSetting(r, "sit_automatic_flag", "SIT_AUTOMATIC_FLAG", 1, 2),
				["set_user_volume"] = r => SetSetting(r, "volume_setting", "VOLUME_SETTING", 0, 100),
				["set_user_brigthness"] = r => SetSetting(r, "brightness_setting", "BRIGHTNESS_SETTING", 0, 100),
				["create_room_vip"] = CreateRoomVip,
				["update_chips"] = UpdateChips,
				["send_chips"] = SendChips,
				["send_tip_dealer"] = SendTipDealer,
				["add_friend"] = AddFriend,
				["get_user_by_id"] = GetUserById,
				["create_game"] = CreateGame,
				["update_end_game"] = UpdateEndGame,
				["get_all_achievement"] = GetAllAchievement,
				["create_user_achievement"] = CreateUserAchievement,
				["user_rank_achievement"] = UserRankAchievement,
				["get_all_feedback"] = GetAllFeedback,
				["get_all_user"] = GetAllUser,
				["get_user_daily_mission"] = GetUserDailyMission,
				["claim_user_daily_mission"] = ClaimUserDailyMission,
				["list_payment"] = ListPayment,
				["get_user_inventory"] = GetUserInventory,
				["create_user_event"] = CreateUserEvent,
				["create_feedback"] = CreateFeedback,
				["get_all_user_friend"] = GetAllUserFriend,
				["get_allnew_user_friend"] = GetAllNewUserFriend,
				["get_online_status"] = GetOnlineStatus,
				["update_status_friend"] = UpdateStatusFriend,
				["vip_invitation"] = VipInvitation,
				["get_user_message"] = GetUserMessage,
				["get_user_message_detail"] = GetUserMessageDetail,
				["update_message"] = UpdateMessage,
				["get_message_notification"] = GetMessageNotification,
				["delete_message"] = DeleteMessage,
				["log_user_purchasing"] = LogUserPurchasing,
				["purchase_item"] = PurchaseItem,
				["use_item"] = UseItem,
			};
			masterEndpoints = new Dictionary<string, Func<Request, Reply>>
			{
				["get_holdem_room"] = r => Ok(Rows(holdemRooms.Select(Clone))),
				["get_shootout_room"] = r => Ok(Rows(shootoutRooms.Select(Clone))),
				["get_sitngo_room"] = GetSitNGoRoom,
				["check_room"] = CheckRoom,
				["get_room_by_id"] = GetRoomById,
				["get_check_upgrade"] = GetCheckUpgrade,
				["get_all_event"] = r => Ok(Rows(events.Select(Clone))),
				["get_all_news"] = r => Ok(Rows(news.Select(Clone))),
				["get_all_shop"] = r => Ok(Rows(shop.Select(Clone))),
			};
		}

		// ---------------------------------------------------------------- routing

		public Reply User(string name, Request r) => userEndpoints.TryGetValue(name, out var f) ? f(r) : UnknownEndpoint();

		public Reply Master(string name, Request r) => masterEndpoints.TryGetValue(name, out var f) ? f(r) : UnknownEndpoint();

		public Reply Image(string name)
		{
			if (images.TryGetValue(name, out var bytes))
				return new Reply { Bytes = bytes, ContentType = "image/png" };
			return Status(404, Fail("no such image: " + name));
		}

		public static Reply UnknownEndpoint() => Status(404, Fail("unknown endpoint"));

		// ---------------------------------------------------------------- login and profile

		// Guest: mac_address (an unknown MAC makes a guest). Facebook: facebookid_user (unknown gives
		// return false, and the client then posts create_user).
		Reply Login(Request r)
		{
			string mac = r["mac_address"];
			string facebookId = r["facebookid_user"];
			JsonObject u;
			if (!string.IsNullOrEmpty(mac))
			{
				u = users.FirstOrDefault(x => string.Equals(S(x["MAC_ADDRESS"]), mac, StringComparison.OrdinalIgnoreCase));
				if (u == null)
				{
					u = NewUser();
					u["USER_NAME"] = guestPrefix + counters["U"];
					u["MAC_ADDRESS"] = mac;
				}
			}
			else if (!string.IsNullOrEmpty(facebookId))
			{
				u = users.FirstOrDefault(x => S(x["FACEBOOKID_USER"]) == facebookId);
				if (u == null)
					return Ok(Fail("no user with this facebookid_user"));
			}
			else
			{
				return Ok(Fail("mac_address or facebookid_user is required"));
			}
			u["IS_ONLINE"] = 1L;
			u["LAST_LOGIN_DT"] = Now();
			return Ok(new JsonObject { ["return"] = true, ["data"] = View(u) });
		}

		Reply CreateUser(Request r)
		{
			string facebookId = r["facebookid_user"];
			if (string.IsNullOrEmpty(facebookId))
				return Ok(Fail("facebookid_user is required"));
			if (users.Any(x => S(x["FACEBOOKID_USER"]) == facebookId))
				return Ok(Fail("a user with this facebookid_user already exists"));
			JsonObject u = NewUser();
			string name = r["user_name"];
			u["USER_NAME"] = string.IsNullOrEmpty(name) ? "Player " + counters["U"] : name;
			u["USER_PASSWORD"] = r["user_password"] ?? string.Empty;
			u["USER_EMAIL"] = r["user_email"] ?? string.Empty;
			u["FACEBOOKID_USER"] = facebookId;
			return Ok(new JsonObject { ["return"] = true, ["user_id"] = S(u["USER_ID"]) });
		}

		Reply Profile(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			return Ok(new JsonObject { ["return"] = true, ["data"] = View(u) });
		}

		Reply UploadPhotoProfile(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			if (!r.Files.TryGetValue("file", out var png) || png.Length == 0)
				return Ok(Fail("file is required"));
			string name = S(u["USER_ID"]) + ".png";
			images[name] = png;
			return Ok(new JsonObject { ["return"] = true, ["image"] = name });
		}

		Reply Logout(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			u["IS_ONLINE"] = 0L;
			return Ok(new JsonObject { ["return"] = true });
		}

		Reply GetOnlineStatus(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			return Ok(new JsonObject { ["USER_ID"] = S(u["USER_ID"]), ["IS_ONLINE"] = L(u["IS_ONLINE"]) });
		}

		// Flat user object, no wrapper: DetailProfile, MessageItem, ProfilePopupPanel and ToolsItem read
		// its fields at the top level. An unknown id (such as the sender "SYSTEM") is a 404, so
		// MessageItem keeps showing the id it has.
		Reply GetUserById(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			return Ok(View(u));
		}

		Reply UserAccumulationScore(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			return Ok(new JsonObject { ["return"] = true, ["TOTAL_WIN"] = L(u["HOLDEM_WON"]), ["TOTAL_LOSE"] = L(u["HOLDEM_LOSE"]) });
		}

		Reply GetAllUser(Request r)
		{
			// Dumped as text by AllUser; user_name (the caller's own name) is not a filter.
			return Ok(Rows(users.Select(u => new JsonObject
			{
				["USER_ID"] = S(u["USER_ID"]),
				["USER_NAME"] = S(u["USER_NAME"]),
				["USER_STATUS"] = S(u["USER_STATUS"]),
				["USER_CHIPS"] = L(u["USER_CHIPS"]),
				["USER_LEVEL"] = L(u["USER_LEVEL"]),
				["IS_ONLINE"] = L(u["IS_ONLINE"]),
			})));
		}

		// ---------------------------------------------------------------- settings

		Reply SetSetting(Request r, string field, string key, long min, long max)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			if (!TryLong(r[field], out long value) || value < min || value > max)
				return Ok(Fail(field + " must be a whole number from " + min + " to " + max));
			u[key] = value;
			return Ok(new JsonObject { ["return"] = true, [key] = value });
		}

		Reply SetUserLanguage(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string language = r["language_setting"];
			if (string.IsNullOrEmpty(language))
				return Ok(Fail("language_setting is required"));
			u["LANGUAGE_SETTING"] = language;
			return Ok(new JsonObject { ["return"] = true, ["LANGUAGE_SETTING"] = language });
		}

		// The client reports its chip count; it is recorded, not applied to the balance.
		Reply SendBonus(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			if (!TryLong(r["chips"], out long chips))
				return Ok(Fail("chips must be a whole number"));
			u["BONUS_CHIPS"] = chips;
			u["BONUS_DT"] = Now();
			return Ok(new JsonObject { ["return"] = true, ["chips"] = chips });
		}

		// ---------------------------------------------------------------- chips

		Reply UpdateChips(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			if (!TryLong(r["chips_added"], out long added))
				return Status(400, Fail("chips_added must be a whole number"));
			long chips = L(u["USER_CHIPS"]);
			if (chips + added < 0)
				return Ok(new JsonObject { ["return"] = false, ["error"] = "not enough chips", ["chips_amount"] = chips });
			u["USER_CHIPS"] = chips + added;
			return Ok(new JsonObject { ["return"] = true, ["chips_amount"] = chips + added });
		}

		// A refusal is a failure body, as update_chips answers.
		Reply SendChips(Request r)
		{
			JsonObject from = FindUser(r["user_id"]);
			if (from == null)
				return NoUser(r["user_id"]);
			JsonObject to = FindUser(r["user_to_id"]);
			if (to == null)
				return NoUser(r["user_to_id"]);
			if (from == to)
				return Ok(Fail("cannot send chips to yourself"));
			if (!TryLong(r["chips"], out long chips) || chips <= 0)
				return Ok(Fail("chips must be a positive whole number"));
			if (L(from["USER_CHIPS"]) < chips)
				return Ok(Fail("not enough chips"));
			from["USER_CHIPS"] = L(from["USER_CHIPS"]) - chips;
			to["USER_CHIPS"] = L(to["USER_CHIPS"]) + chips;
			return Ok(new JsonObject { ["return"] = true, ["chips_amount"] = L(from["USER_CHIPS"]) });
		}

		// No user id is sent, so no balance changes here. The caller checks the transport, so a bad
		// amount is a 400.
		Reply SendTipDealer(Request r)
		{
			string roomId = r["room_id"];
			if (string.IsNullOrEmpty(roomId))
				return Status(400, Fail("room_id is required"));
			if (!double.TryParse(r["tip_dealer"], NumberStyles.Float, CultureInfo.InvariantCulture, out double tip) || !(tip > 0))
				return Status(400, Fail("tip_dealer must be a positive number"));
			return Ok(new JsonObject { ["return"] = true, ["room_id"] = roomId, ["tip_dealer"] = (long)tip });
		}

		// ---------------------------------------------------------------- games

		Reply CreateGame(Request r)
		{
			string roomId = r["room_id"];
			if (string.IsNullOrEmpty(roomId))
				return Ok(Fail("room_id is required"));
			if (r.All("player[]").Count == 0)
				return Ok(Fail("player[] is required"));
			return Ok(new JsonObject { ["return"] = true, ["gameplay_id"] = roomId + "-G" + Next("G") });
		}

		// Adds chips_obtained (a loss is negative; the balance stops at 0), counts the win or loss,
		// keeps the best hand (0 = Royal Flush is best) and counts the hand for today's missions.
		Reply UpdateEndGame(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string win = r["win_status"];
			if (win != "1" && win != "0")
				return Ok(Fail("win_status must be 1 or 0"));
			if (!TryLong(r["chips_obtained"], out long obtained))
				return Ok(Fail("chips_obtained must be a whole number"));
			bool hasCard = TryLong(r["card_type"], out long card) && card >= 0 && card <= 9;
			string gameplayId = r["gameplay_id"] ?? string.Empty;
			u["USER_CHIPS"] = Math.Max(0, L(u["USER_CHIPS"]) + obtained);
			if (win == "1")
			{
				u["HOLDEM_WON"] = L(u["HOLDEM_WON"]) + 1;
				if (obtained > 0)
					u["CHIPS_WON"] = L(u["CHIPS_WON"]) + obtained;
			}
			else
			{
				u["HOLDEM_LOSE"] = L(u["HOLDEM_LOSE"]) + 1;
			}
			long best = L(u["CARD_TYPE"]);
			if (hasCard && (best < 0 || card < best))
				u["CARD_TYPE"] = card;
			u["PLAYED_TODAY"] = PlayedToday(u) + 1;
			u["PLAYED_DATE"] = Today();
			return Ok(new JsonObject
			{
				["return"] = true,
				["gameplay_id"] = gameplayId,
				["chips_amount"] = L(u["USER_CHIPS"]),
				["HOLDEM_WON"] = L(u["HOLDEM_WON"]),
				["HOLDEM_LOSE"] = L(u["HOLDEM_LOSE"]),
				["CARD_TYPE"] = L(u["CARD_TYPE"]),
			});
		}

		// ---------------------------------------------------------------- rooms

		Reply CreateRoomVip(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			if (S(u["USER_STATUS"]) != "VIP")
				return Ok(Fail("only VIP users can create a room"));
			string name = r["room_name"];
			if (string.IsNullOrEmpty(name))
				return Ok(Fail("room_name is required"));
			string[] numeric = { "room_status", "stakes_min", "stakes_max", "buyin_min", "buyin_max", "max_player", "playspeed_poker", "locked_flag", "tip_dealer", "vip_flag" };
			var values = new Dictionary<string, long>();
			foreach (string field in numeric)
			{
				if (!TryLong(r[field], out long v))
					return Ok(Fail(field + " must be a whole number"));
				values[field] = v;
			}
			// Stored as sent: get_room_by_id gives the fields back under the same names, and
			// MessageItem maps them the way CreateRoom sent them.
			string id = "V" + Next("V").ToString("D4", CultureInfo.InvariantCulture);
			vipRooms.Add(new JsonObject
			{
				["ROOM_ID"] = id,
				["ROOM_TYPE"] = "VIP",
				["ROOM_NAME"] = name,
				["ROOM_STATUS"] = values["room_status"],
				["BUYIN_MIN"] = values["buyin_min"],
				["BUYIN_MAX"] = values["buyin_max"],
				["STAKES_MIN"] = values["stakes_min"],
				["STAKES_MAX"] = values["stakes_max"],
				["MAX_PLAYER"] = values["max_player"],
				["PLAYSPEED_POKER"] = values["playspeed_poker"],
				["USER_VIP_ID"] = S(u["USER_ID"]),
				["LOCKED_FLAG"] = values["locked_flag"],
				["CREATED_DT"] = Now(),
				["TIP_DEALER"] = values["tip_dealer"],
				["VIP_FLAG"] = values["vip_flag"],
			});
			return Ok(new JsonObject { ["return"] = true, ["room_id"] = id });
		}

		// PlayNow sends user_id and user_chips and reads {"return":true,"message":{ROOM}}: the room
		// with the highest BUYIN_MIN the chips cover. HowToPlay sends only x=x and reads a bare room
		// or array: it gets every sit-n-go room and picks one itself.
		Reply GetSitNGoRoom(Request r)
		{
			if (!r.Has("user_chips") && !r.Has("user_id"))
				return Ok(Rows(sitngoRooms.Select(Clone)));
			long chips;
			if (!TryLong(r["user_chips"], out chips))
			{
				JsonObject u = FindUser(r["user_id"]);
				if (u == null)
					return Ok(Fail("user_chips must be a whole number"));
				chips = L(u["USER_CHIPS"]);
			}
			JsonObject room = sitngoRooms
				.Where(x => L(x["ROOM_STATUS"]) == 1 && L(x["BUYIN_MIN"]) <= chips)
				.OrderByDescending(x => L(x["BUYIN_MIN"]))
				.FirstOrDefault();
			if (room == null)
			{
				long cheapest = sitngoRooms.Count > 0 ? sitngoRooms.Min(x => L(x["BUYIN_MIN"])) : 0;
				return Ok(Fail("Not enough chips: a sit-n-go room needs at least " + cheapest + " chips"));
			}
			return Ok(new JsonObject { ["return"] = true, ["message"] = Clone(room) });
		}

		Reply CheckRoom(Request r)
		{
			JsonObject room = FindRoom(r["room_id"]);
			long status = room != null && L(room["ROOM_STATUS"]) == 1 ? 1 : 0;
			return Ok(new JsonObject { ["ROOM_ID"] = r["room_id"], ["STATUS_ROOM"] = status });
		}

		// The caller reads the fields with no return check; an unknown room is a 404, so it stops.
		Reply GetRoomById(Request r)
		{
			JsonObject room = FindRoom(r["room_id"]);
			if (room == null)
				return Status(404, Fail("no room " + r["room_id"]));
			return Ok(Clone(room));
		}

		Reply GetCheckUpgrade(Request r)
		{
			return Ok(new JsonObject { ["return"] = true });
		}

		// ---------------------------------------------------------------- friends

		Reply AddFriend(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject f = FindUser(r["user_friend_id"]);
			if (f == null)
				return NoUser(r["user_friend_id"]);
			string me = S(u["USER_ID"]), other = S(f["USER_ID"]);
			if (me == other)
				return Ok(FailMessage("you cannot add yourself"));
			JsonObject link = Link(me, other);
			if (link != null)
			{
				if (L(link["FRIEND_STATUS"]) == 1)
					return Ok(FailMessage("already friends"));
				if (S(link["USER_ID"]) == me)
					return Ok(FailMessage("friend request already sent"));
				// The other user had asked already: adding back accepts.
				link["FRIEND_STATUS"] = 1L;
				return Ok(new JsonObject { ["return"] = true, ["message"] = "friend request accepted" });
			}
			friends.Add(new JsonObject { ["USER_ID"] = me, ["USER_FRIEND_ID"] = other, ["FRIEND_STATUS"] = 0L });
			return Ok(new JsonObject { ["return"] = true, ["message"] = "friend request sent" });
		}

		// Accepted friends, with the keys InteractController and FriendInvitation read.
		Reply GetAllUserFriend(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			return Ok(Rows(AcceptedFriends(me).Select(f => new JsonObject
			{
				["USER_FRIEND_ID"] = S(f["USER_ID"]),
				["user_friend_name"] = S(f["USER_NAME"]),
				["USER_CHIPS"] = L(f["USER_CHIPS"]),
				["FRIEND_STATUS_LBL"] = "Accepted",
			})));
		}

		// Requests other users sent to this user and that wait for an answer ("Pending" shows Accept).
		Reply GetAllNewUserFriend(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			var rows = new List<JsonObject>();
			foreach (JsonObject link in friends.Where(x => L(x["FRIEND_STATUS"]) == 0 && S(x["USER_FRIEND_ID"]) == me))
			{
				JsonObject from = FindUser(S(link["USER_ID"]));
				if (from != null)
					rows.Add(new JsonObject
					{
						["USER_NAME"] = S(from["USER_NAME"]),
						["user_friend_id"] = S(from["USER_ID"]),
						["USER_CHIPS"] = L(from["USER_CHIPS"]),
						["FRIEND_STATUS_LBL"] = "Pending",
					});
			}
			return Ok(Rows(rows));
		}

		// friend_status 1 accepts the request user_friend_id sent to user_id; any other whole number
		// declines it.
		Reply UpdateStatusFriend(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject f = FindUser(r["user_friend_id"]);
			if (f == null)
				return NoUser(r["user_friend_id"]);
			if (!TryLong(r["friend_status"], out long status))
				return Ok(Fail("friend_status must be a whole number"));
			string me = S(u["USER_ID"]), other = S(f["USER_ID"]);
			JsonObject link = friends.FirstOrDefault(x => L(x["FRIEND_STATUS"]) == 0 && S(x["USER_ID"]) == other && S(x["USER_FRIEND_ID"]) == me);
			if (link == null)
				return Ok(Fail("no pending friend request from " + other));
			if (status == 1)
				link["FRIEND_STATUS"] = 1L;
			else
				friends.Remove(link);
			return Ok(new JsonObject { ["return"] = true, ["FRIEND_STATUS"] = status == 1 ? 1L : 0L });
		}

		// ---------------------------------------------------------------- messages

		// A VIP_INVITATION message for the invitee: MESSAGE_TEXT is the room id, USER_FROM_ID the sender.
		Reply VipInvitation(Request r)
		{
			JsonObject vip = FindUser(r["user_id_vip"]);
			if (vip == null)
				return NoUser(r["user_id_vip"]);
			JsonObject invitee = FindUser(r["user_id"]);
			if (invitee == null)
				return NoUser(r["user_id"]);
			JsonObject room = FindRoom(r["room_id"]);
			if (room == null)
				return Ok(Fail("no room " + r["room_id"]));
			string id = "M" + Next("M").ToString("D4", CultureInfo.InvariantCulture);
			messages.Add(new JsonObject
			{
				["MESSAGE_ID"] = id,
				["USER_TO_ID"] = S(invitee["USER_ID"]),
				["USER_FROM_ID"] = S(vip["USER_ID"]),
				["MESSAGE_DT"] = Now(),
				["MESSAGE_TEXT"] = S(room["ROOM_ID"]),
				["MESSAGE_TYPE"] = "VIP_INVITATION",
				["MESSAGE_STATUS"] = 0L,
			});
			return Ok(new JsonObject { ["return"] = true, ["message_id"] = id });
		}

		// Always a bare array (MessageController reads anything else as an error object).
		Reply GetUserMessage(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			return Ok(Rows(messages.Where(m => S(m["USER_TO_ID"]) == me).Select(m => new JsonObject
			{
				["MESSAGE_ID"] = S(m["MESSAGE_ID"]),
				["USER_FROM_ID"] = S(m["USER_FROM_ID"]),
				["MESSAGE_DT"] = S(m["MESSAGE_DT"]),
				["MESSAGE_TEXT"] = S(m["MESSAGE_TEXT"]),
				["MESSAGE_TYPE"] = S(m["MESSAGE_TYPE"]),
				["MESSAGE_STATUS"] = L(m["MESSAGE_STATUS"]),
			})));
		}

		// Only message_id is sent. The reply is an array whose first row has USER_ID = the sender.
		// Reading a message marks it read.
		Reply GetUserMessageDetail(Request r)
		{
			JsonObject m = messages.FirstOrDefault(x => S(x["MESSAGE_ID"]) == r["message_id"]);
			if (m == null)
				return Ok(Fail("no message " + r["message_id"]));
			m["MESSAGE_STATUS"] = 1L;
			return Ok(new JsonArray(new JsonObject
			{
				["MESSAGE_ID"] = S(m["MESSAGE_ID"]),
				["USER_ID"] = S(m["USER_FROM_ID"]),
				["MESSAGE_TEXT"] = S(m["MESSAGE_TEXT"]),
				["MESSAGE_TYPE"] = S(m["MESSAGE_TYPE"]),
				["MESSAGE_DT"] = S(m["MESSAGE_DT"]),
			}));
		}

		Reply UpdateMessage(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject m = OwnMessage(u, r["message_id"]);
			if (m == null)
				return Ok(Fail("no message " + r["message_id"] + " for this user"));
			if (!TryLong(r["message_status"], out long status))
				return Ok(Fail("message_status must be a whole number"));
			m["MESSAGE_STATUS"] = status;
			return Ok(new JsonObject { ["return"] = true, ["MESSAGE_ID"] = S(m["MESSAGE_ID"]), ["MESSAGE_STATUS"] = status });
		}

		Reply GetMessageNotification(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			long unread = messages.Count(m => S(m["USER_TO_ID"]) == me && L(m["MESSAGE_STATUS"]) == 0);
			return Ok(new JsonObject { ["return"] = true, ["TOTAL_UNREAD"] = unread });
		}

		Reply DeleteMessage(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject m = OwnMessage(u, r["message_id"]);
			if (m == null)
				return Ok(Fail("no message " + r["message_id"] + " for this user"));
			messages.Remove(m);
			return Ok(new JsonObject { ["return"] = true });
		}

		// ---------------------------------------------------------------- achievements and missions

		Reply GetAllAchievement(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			return Ok(Rows(achievements.Select(a =>
			{
				string id = S(a["ACHIEVE_ID"]);
				bool done = userAchievements.Contains(me + "|" + id) || L(u[S(a["ACHIEVE_TYPE"])]) >= L(a["TARGET"]);
				return new JsonObject
				{
					["ACHIEVE_ID"] = id,
					["ACHIEVE_NAME"] = S(a["ACHIEVE_NAME"]),
					["ACHIEVE_DESC"] = S(a["ACHIEVE_DESC"]),
					["ACHIEVE_TYPE"] = S(a["ACHIEVE_TYPE"]),
					["REWARD_MONEY"] = L(a["REWARD_MONEY"]),
					["REWARD_CHIPS"] = L(a["REWARD_CHIPS"]),
					["ACHIEVE_CHIPS_BONUS"] = L(a["ACHIEVE_CHIPS_BONUS"]),
					["ACHIEVE_STATUS"] = done ? 1L : 0L,
				};
			})));
		}

		Reply CreateUserAchievement(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject a = achievements.FirstOrDefault(x => S(x["ACHIEVE_ID"]) == r["achieve_id"]);
			if (a == null)
				return Ok(Fail("no achievement " + r["achieve_id"]));
			if (L(u[S(a["ACHIEVE_TYPE"])]) < L(a["TARGET"]))
				return Ok(Fail("achievement " + S(a["ACHIEVE_ID"]) + " not reached"));
			userAchievements.Add(S(u["USER_ID"]) + "|" + S(a["ACHIEVE_ID"]));
			return Ok(new JsonObject { ["return"] = true, ["ACHIEVE_ID"] = S(a["ACHIEVE_ID"]), ["ACHIEVE_STATUS"] = 1L });
		}

		// The user and the accepted friends, ranked by the achievement's score (its ACHIEVE_TYPE names
		// the user field). SCORE is read with AsInt, so it is capped at the int range.
		Reply UserRankAchievement(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject a = achievements.FirstOrDefault(x => S(x["ACHIEVE_ID"]) == r["achieve_id"]);
			if (a == null)
				return Status(404, Fail("no achievement " + r["achieve_id"]));
			string scoreKey = S(a["ACHIEVE_TYPE"]);
			var people = new List<JsonObject> { u };
			people.AddRange(AcceptedFriends(S(u["USER_ID"])));
			var ranked = people.OrderByDescending(p => L(p[scoreKey])).ToList();
			return Ok(Rows(ranked.Select((p, i) => new JsonObject
			{
				["USER_ID"] = S(p["USER_ID"]),
				["USER_NAME"] = S(p["USER_NAME"]),
				["SCORE"] = Math.Min(int.MaxValue, L(p[scoreKey])),
				["RANK"] = (long)(i + 1),
			})));
		}

		Reply GetUserDailyMission(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			long played = PlayedToday(u);
			return Ok(Rows(dailyMissions.Select(d => new JsonObject
			{
				["DAILY_MISS_ID"] = S(d["DAILY_MISS_ID"]),
				["DAILY_MISS_NAME"] = S(d["DAILY_MISS_NAME"]),
				["DAILY_MISS_DESC"] = S(d["DAILY_MISS_DESC"]),
				["DAILY_MISS_STATUS"] = ClaimedToday(me, S(d["DAILY_MISS_ID"])) ? 1L : 0L,
				["DAILY_MISS_CHIPS_BONUS"] = L(d["DAILY_MISS_CHIPS_BONUS"]),
				["PLAYED_COUNT_CRITERIA"] = L(d["PLAYED_COUNT_CRITERIA"]),
				["TOTAL_PLAYING"] = played,
			})));
		}

		// On success the reward is only reported: the client posts update_chips with it itself.
		Reply ClaimUserDailyMission(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject d = dailyMissions.FirstOrDefault(x => S(x["DAILY_MISS_ID"]) == r["daily_miss_id"]);
			if (d == null)
				return Ok(Fail("no daily mission " + r["daily_miss_id"]));
			string me = S(u["USER_ID"]), id = S(d["DAILY_MISS_ID"]);
			if (ClaimedToday(me, id))
				return Ok(Fail("this mission was already claimed today"));
			long played = PlayedToday(u), needed = L(d["PLAYED_COUNT_CRITERIA"]);
			if (played < needed)
				return Ok(Fail("mission not finished: " + played + " of " + needed + " hands played today"));
			missionClaims[me + "|" + id] = Today();
			return Ok(new JsonObject
			{
				["return"] = true,
				["chips_obtained"] = L(d["DAILY_MISS_CHIPS_BONUS"]),
				["message"] = "mission " + id + " claimed",
			});
		}

		// ---------------------------------------------------------------- events and feedback

		Reply CreateUserEvent(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject e = events.FirstOrDefault(x => S(x["EVENT_ID"]) == r["event_id"]);
			if (e == null)
				return Ok(Fail("no event " + r["event_id"]));
			if (L(e["EVENT_STATUS"]) != 1)
				return Ok(Fail("event " + r["event_id"] + " is closed"));
			string me = S(u["USER_ID"]), id = S(e["EVENT_ID"]);
			if (userEvents.Any(x => S(x["USER_ID"]) == me && S(x["EVENT_ID"]) == id))
				return Ok(Fail("already joined event " + id));
			userEvents.Add(new JsonObject { ["USER_ID"] = me, ["EVENT_ID"] = id, ["CREATED_DT"] = Now() });
			return Ok(new JsonObject { ["return"] = true, ["EVENT_ID"] = id });
		}

		// The server numbers feedback itself; the client's feedback_id is not an id.
		Reply CreateFeedback(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string text = r["feedback_desc"];
			if (string.IsNullOrWhiteSpace(text))
				return Ok(Fail("feedback_desc is required"));
			string type = r["feedback_type"] ?? string.Empty;
			string id = "F" + Next("F").ToString("D4", CultureInfo.InvariantCulture);
			feedback.Add(new JsonObject
			{
				["FEEDBACK_ID"] = id,
				["USER_ID"] = S(u["USER_ID"]),
				["USER_NAME"] = S(u["USER_NAME"]),
				["FEEDBACK_TYPE"] = type,
				["FEEDBACK_TYPE_NAME"] = feedbackTypes.TryGetValue(type, out string typeName) ? typeName : type,
				["FEEDBACK_DESC"] = text,
				["CREATED_DT"] = Now(),
			});
			return Ok(new JsonObject { ["return"] = true, ["feedback_id"] = id });
		}

		// feedback_type matches the stored type or its name from seed.json ("0" is "suggestion").
		Reply GetAllFeedback(Request r)
		{
			string type = r["feedback_type"];
			return Ok(Rows(feedback
				.Where(f => string.IsNullOrEmpty(type) || S(f["FEEDBACK_TYPE"]) == type || S(f["FEEDBACK_TYPE_NAME"]) == type)
				.Select(Clone)));
		}

		// ---------------------------------------------------------------- shop, inventory and payments

		Reply LogUserPurchasing(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject item = shop.FirstOrDefault(x => S(x["SHOP_ID"]) == r["shop_id"]);
			if (item == null)
				return Ok(Fail("no shop item " + r["shop_id"]));
			return Ok(new JsonObject { ["return"] = true });
		}

		// Reply key "result" (ToolsItem reads that). Takes the price in the package's currency
		// (SHOP_CURRENCY_TYPE 1 = coins, 2 = chips) and puts the item in the inventory. The package's
		// chips are not credited here: the client posts update_chips with CHIPS_TOTAL itself.
		Reply PurchaseItem(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			JsonObject item = shop.FirstOrDefault(x => S(x["SHOP_ID"]) == r["shop_id"]);
			if (item == null)
				return Ok(Fail("no shop item " + r["shop_id"], "result"));
			long price = L(item["PACKAGE_PRICE"]);
			bool chips = L(item["SHOP_CURRENCY_TYPE"]) == 2;
			string purse = chips ? "USER_CHIPS" : "USER_MONEY";
			if (L(u[purse]) < price)
				return Ok(Fail(chips ? "not enough chips" : "not enough coins", "result"));
			u[purse] = L(u[purse]) - price;

			string me = S(u["USER_ID"]), itemId = S(item["ITEM_ID"]);
			JsonObject owned = inventory.FirstOrDefault(x => S(x["USER_ID"]) == me && S(x["ITEM_ID"]) == itemId);
			if (owned == null)
				inventory.Add(owned = new JsonObject { ["USER_ID"] = me, ["ITEM_ID"] = itemId, ["ITEM_NAME"] = S(item["ITEM_NAME"]), ["QUANTITY"] = 0L, ["USED"] = 0L });
			owned["QUANTITY"] = L(owned["QUANTITY"]) + 1;

			payments.Add(new JsonObject
			{
				["PAYMENT_ID"] = "P" + Next("P").ToString("D4", CultureInfo.InvariantCulture),
				["USER_ID"] = me,
				["SHOP_ID"] = S(item["SHOP_ID"]),
				["PAYMENT_TYPE"] = chips ? "CHIPS" : "COIN",
				["PAYMENT_DATE"] = Now(),
				["PAYMENT_DESC"] = S(item["PACKAGE_NAME"]) + " for " + price + (chips ? " chips" : " coins"),
			});
			return Ok(new JsonObject { ["result"] = true, ["USER_MONEY"] = L(u["USER_MONEY"]), ["USER_CHIPS"] = L(u["USER_CHIPS"]) });
		}

		// Uses one owned, unused item. A VIP item (ITEM_TYPE 2) makes the user VIP.
		Reply UseItem(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]), itemId = r["item_id"];
			JsonObject owned = inventory.FirstOrDefault(x => S(x["USER_ID"]) == me && S(x["ITEM_ID"]) == itemId);
			if (owned == null || L(owned["USED"]) >= L(owned["QUANTITY"]))
				return Ok(Fail("no unused item " + itemId + " in the inventory"));
			owned["USED"] = L(owned["USED"]) + 1;
			JsonObject item = shop.FirstOrDefault(x => S(x["ITEM_ID"]) == itemId);
			string message = "item " + itemId + " used";
			if (item != null && L(item["ITEM_TYPE"]) == 2)
			{
				u["USER_STATUS"] = "VIP";
				message = "item " + itemId + " used: the user is now VIP";
			}
			return Ok(new JsonObject { ["return"] = true, ["message"] = message });
		}

		// Reply key "result" (DetailProfileController reads that).
		Reply GetUserInventory(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			return Ok(new JsonObject
			{
				["result"] = true,
				["data"] = Rows(inventory.Where(x => S(x["USER_ID"]) == me).Select(x => new JsonObject
				{
					["ITEM_ID"] = S(x["ITEM_ID"]),
					["ITEM_NAME"] = S(x["ITEM_NAME"]),
					["QUANTITY"] = L(x["QUANTITY"]),
					["USED"] = L(x["USED"]),
				})),
			});
		}

		Reply ListPayment(Request r)
		{
			JsonObject u = FindUser(r["user_id"]);
			if (u == null)
				return NoUser(r["user_id"]);
			string me = S(u["USER_ID"]);
			return Ok(new JsonObject { ["return"] = true, ["data"] = Rows(payments.Where(p => S(p["USER_ID"]) == me).Select(Clone)) });
		}

		// ---------------------------------------------------------------- helpers

		JsonObject NewUser()
		{
			var u = new JsonObject { ["USER_ID"] = "U" + Next("U").ToString("D4", CultureInfo.InvariantCulture), ["USER_NAME"] = string.Empty };
			foreach (var kv in newUser)
				u[kv.Key] = kv.Value?.DeepClone();
			u["CREATED_DT"] = Now();
			users.Add(u);
			return u;
		}

		JsonObject FindUser(string id) => string.IsNullOrEmpty(id) ? null : users.FirstOrDefault(u => S(u["USER_ID"]) == id);

		JsonObject FindRoom(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;
			return holdemRooms.Concat(shootoutRooms).Concat(sitngoRooms).Concat(vipRooms).FirstOrDefault(x => S(x["ROOM_ID"]) == id);
		}

		JsonObject Link(string a, string b) => friends.FirstOrDefault(x =>
			(S(x["USER_ID"]) == a && S(x["USER_FRIEND_ID"]) == b) || (S(x["USER_ID"]) == b && S(x["USER_FRIEND_ID"]) == a));

		IEnumerable<JsonObject> AcceptedFriends(string me)
		{
			foreach (JsonObject link in friends.Where(x => L(x["FRIEND_STATUS"]) == 1))
			{
				string other = S(link["USER_ID"]) == me ? S(link["USER_FRIEND_ID"]) : S(link["USER_FRIEND_ID"]) == me ? S(link["USER_ID"]) : null;
				JsonObject f = FindUser(other);
				if (f != null)
					yield return f;
			}
		}

		JsonObject OwnMessage(JsonObject u, string messageId) =>
			messages.FirstOrDefault(m => S(m["MESSAGE_ID"]) == messageId && S(m["USER_TO_ID"]) == S(u["USER_ID"]));

		long PlayedToday(JsonObject u) => S(u["PLAYED_DATE"]) == Today() ? L(u["PLAYED_TODAY"]) : 0;

		bool ClaimedToday(string userId, string missionId) =>
			missionClaims.TryGetValue(userId + "|" + missionId, out string day) && day == Today();

		static JsonObject View(JsonObject u)
		{
			var o = (JsonObject)u.DeepClone();
			foreach (string key in PrivateUserKeys)
				o.Remove(key);
			return o;
		}

		int Next(string prefix)
		{
			counters.TryGetValue(prefix, out int n);
			counters[prefix] = ++n;
			return n;
		}

		// Starts a counter after the highest number found in the seeded ids ("U0002" -> next is 3).
		void InitCounter(string prefix, List<JsonObject> list, string key)
		{
			int max = 0;
			foreach (JsonObject o in list)
			{
				string id = S(o[key]);
				if (id != null && id.StartsWith(prefix, StringComparison.Ordinal) && int.TryParse(id.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out int n))
					max = Math.Max(max, n);
			}
			counters[prefix] = max;
		}

		static List<JsonObject> List(JsonObject seed, string key) =>
			seed[key] is JsonArray a ? a.OfType<JsonObject>().Select(x => (JsonObject)x.DeepClone()).ToList() : new List<JsonObject>();

		static JsonObject Clone(JsonObject o) => (JsonObject)o.DeepClone();

		static JsonArray Rows(IEnumerable<JsonObject> items)
		{
			var a = new JsonArray();
			foreach (JsonObject o in items)
				a.Add(o);
			return a;
		}

		static string S(JsonNode n) => n?.ToString();

		static long L(JsonNode n) => n != null && long.TryParse(n.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : 0;

		static long L(string s) => TryLong(s, out long v) ? v : 0;

		static bool TryLong(string s, out long v) => long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);

		static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

		static string Today() => DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

		static Reply Ok(JsonNode body) => new Reply { Json = body };

		static Reply Status(int status, JsonNode body) => new Reply { Status = status, Json = body };

		static JsonObject Fail(string error, string key = "return") => new JsonObject { [key] = false, ["error"] = error };

		// add_friend's caller reads "message" only.
		static JsonObject FailMessage(string error) => new JsonObject { ["return"] = false, ["error"] = error, ["message"] = error };

		// An unknown user id is a 404, so callers that only check the transport take their error path.
		static Reply NoUser(string id) => Status(404, Fail("no user " + (id ?? "(none)")));
	}
}
