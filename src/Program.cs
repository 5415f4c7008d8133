using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: the build's scene list, in App.SCENE_* order with the testing screen last. Each
/// scene names its root objects and sets what its scene file would hold that the code needs; the
/// player wires the rest. The scene to start is 0, or the index given on the command line.
/// </summary>
public class Program
{
	public const int SCENE_TESTING = 18;
	public const int SEATS = 9;

	static Root Root<T>(Action<T> setup = null, params Type[] more) where T : Component
	{
		return new Root(typeof(T).Name, go => setup?.Invoke(go.GetComponent<T>()), new[] { typeof(T) }.Concat(more).ToArray());
	}

	static T Child<T>(Component parent, string name, Vector3 localPosition) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A slider whose On Value Changed the scene wires to the method given.
	static UnityEngine.UI.Slider Slider(Component parent, string name, Action changed)
	{
		UnityEngine.UI.Slider slider = Child<UnityEngine.UI.Slider>(parent, name, new Vector3(0, 0, 0));
		slider.onValueChanged.AddListener(v => changed());
		return slider;
	}

	static Root[] Scene(params Root[] roots)
	{
		// The toast's text is inside the panel it hides.
		return new[] { Root<Loading>(), Root<Toast>(c => {
			c.gameObject = Child<Transform>(c, "gameObject", new Vector3(0, 0, 0)).gameObject;
			c.text = Child<UnityEngine.UI.Text>(c.gameObject.transform, "text", new Vector3(0, 0, 0));
		}), Root<Brightness>() }.Concat(roots).ToArray();
	}

	public static readonly Root[][] scenes = {
		// 0 Login
		Scene(Root<LoginController>(c => c.listText = new TextController[0])),
		// 1 Menu
		Scene(Root<PlayNow>(), Root<DailyBonus>(c => c.items = Enumerable.Range(0, 6).Select(i => {
			DailyBonusItem item = Child<DailyBonusItem>(c, "items[" + i + "]", new Vector3(i * 100, 0, 0));
			item.index = i;
			item.bonus = (i + 1) * 10000 + string.Empty;
			item.imageName = "day " + (i + 1);
			return item;
		}).ToArray()), Root<Lotery>(c => {
			// The wheel turns with both rewards on it; the indicator stays at the top.
			c.transform = Child<Transform>(c, "wheel", new Vector3(0, 0, 0));
			c.reward0 = Child<Transform>(c.transform, "reward0", new Vector3(0, 100, 0));
			c.reward1 = Child<Transform>(c.transform, "reward1", new Vector3(0, -100, 0));
			c.rewardIndicator = Child<Transform>(c, "rewardIndicator", new Vector3(0, 100, 0));
			c.rewardIndicator.localScale = new Vector3(50, 50, 1);
		}), Root<MenuController>()),
		// 2 Room
		Scene(Root<PlayNow>(), Root<KickedOut>(), Root<FriendInvitation>(), Root<RoomController>()),
		// 3 Game
		Scene(Root<StartCardController>(), Root<WinnerCardStatus>(),
			Root<InitialChipSetting>(c => c.slider = Slider(c, "slider", c.ValueChange)),
			Root<RaiseSlider>(c => c.slider = Slider(c, "slider", c.OnRaiseChanged)), Root<NormalAction>(), Root<AutomaticAction>(),
			Root<SendTipDealer>(c => c.slider = Slider(c, "slider", c.ValueChange)), Root<Handshake>(), Root<ChatDetail>(),
			Root<BadConnection>(), Root<GiftAnimationController>(c => c.list = new GiftAnimation[1]),
			Root<SettingController>(c => c.gameObject = ((Component)c).gameObject),
			Root<GameController>(c => {
				c.players = Enumerable.Range(0, SEATS).Select(i => new PlayerItem { cardsTransforms = new RectTransform[2] }).ToArray();
				c.glowBg = new PlayerGlowBackground[SEATS];
				c.profilePopupPanel = Child<ProfilePopupPanel>(c, "profilePopupPanel", new Vector3(0, 0, 0));
				c.profilePopupPanel.chipSlider = Slider(c.profilePopupPanel, "chipSlider", c.profilePopupPanel.OnSendChipValueChanged);
				c.tableCards = Enumerable.Range(0, 5).Select(i => {
					TableCard card = Child<TableCard>(c, "tableCards[" + i + "]", new Vector3(i * 80, 200, 0));
					card.gameObject = ((Component)card).gameObject;
					return card;
				}).ToArray();
				c.randomAIName = Enumerable.Range(1, 100).Select(i => "Bot " + i).ToArray();
				c.randomAIGender = Enumerable.Range(0, 100).Select(i => i % 2).ToArray();
			}, typeof(PhotonView))),
		// 4 Setting
		Scene(Root<SettingController>()),
		// 5 Tournament
		Scene(Root<KickedOut>(), Root<TournamentController>()),
		// 6 HowToPlay
		Scene(Root<HowToPlay>()),
		// 7 Shop
		Scene(Root<Soomla.Store.Example.ShopController>()),
		// 8 Tool
		Scene(Root<ToolController>()),
		// 9 Event
		Scene(Root<EventController>()),
		// 10 Message
		Scene(Root<MessageController>()),
		// 11 Interact
		Scene(Root<FriendDetail>(), Root<InteractController>(c => {
			// Each list is inside the panel its tab shows.
			c.newsPanel = Child<Transform>(c, "newsPanel", new Vector3(0, 0, 0)).gameObject;
			c.newsParent = Child<Transform>(c.newsPanel.transform, "newsParent", new Vector3(0, 0, 0));
			c.friendsPanel = Child<Transform>(c, "friendsPanel", new Vector3(0, 0, 0)).gameObject;
			c.friendsParent = Child<Transform>(c.friendsPanel.transform, "friendsParent", new Vector3(0, 0, 0));
		})),
		// 12 Support
		Scene(Root<SupportController>(), Root<FeedbackController>(c => {
			// The feedback types, one chosen at a time: 0 suggestion, 1 bug.
			UnityEngine.UI.ToggleGroup group = Child<UnityEngine.UI.ToggleGroup>(c, "typeGroup", new Vector3(0, 0, 0));
			c.type = Enumerable.Range(0, 2).Select(i => Child<UnityEngine.UI.Toggle>(group, "type[" + i + "]", new Vector3(i * 100, 0, 0))).ToArray();
			foreach (UnityEngine.UI.Toggle t in c.type) t.group = group;
			c.type[0].isOn = true;
		})),
		// 13 DetailProfile
		Scene(Root<DetailProfileController>()),
		// 14 Achievement
		Scene(Root<AchievementController>()),
		// 15 DailyMission
		Scene(Root<DailyMission>()),
		// 16 AllUser
		Scene(Root<AllUser>()),
		// 17 AllFeedback
		Scene(Root<AllFeedback>()),
		// 18 the testing screen
		new[] { Root<TestingController>(c => c.players = new TestingPlayer[SEATS]) },
	};

	public static void Main(string[] args)
	{
		Player.Run(scenes, args.Length > 0 ? int.Parse(args[0]) : 0, Console.In);
	}
}
