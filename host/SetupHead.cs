// The 1-on-1 (head soccer) area as plain data: the "HeadSoccer" Unity scene, the matching screens' prefabs (with their
// PhotonView) and the opponent: the second client, on another device, that host commands and tests bring into a room.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using TrueSync;
using UnityEngine;

namespace Host
{
	static class SetupHead
	{
		public static void Register()
		{
			Engine.RegisterScene("HeadSoccer", BuildHeadSoccer);
			Engine.RegisterPrefab("Scene_RandomMatch", () => MatchScreen(typeof(Scene_RandomMatch), "battleDialog"));
			Engine.RegisterPrefab("Scene_RoomMatch", () =>
			{
				GameObject g = MatchScreen(typeof(Scene_RoomMatch), null);
				var room = g.GetComponent<Scene_RoomMatch>();
				((Component)Get(room, "roomId")).transform.SetParent(((GameObject)Get(room, "CreateObject")).transform, false);
				((Component)Get(room, "idInput")).transform.SetParent(((GameObject)Get(room, "JoinObject")).transform, false);
				return g;
			});
			var opponent = new GameObject("Opponent");
			UnityEngine.Object.DontDestroyOnLoad(opponent);
			opponent.AddComponent<Opponent>();
		}

		static GameObject MatchScreen(Type type, string hiddenDialog)
		{
			GameObject g = Engine.Build(type);
			g.AddComponent<PhotonView>();
			if (hiddenDialog != null) ((Component)Get(g.GetComponent(type), hiddenDialog)).gameObject.SetActive(false);
			return g;
		}

		/// <summary>The field (x -8..8, ground at y 0, ceiling at 6), two goals, the ball and two players; match time 60 s.</summary>
		static void BuildHeadSoccer()
		{
			var root = new GameObject("HeadSoccer");
			root.SetActive(false);
			Add<TrueSyncManager>(Obj("TrueSyncManager", root));
			Box("Ground", root, 0, -0.5f, 20, 1); Box("Ceiling", root, 0, 6.5f, 20, 1);
			Box("WallL", root, -8.5f, 3, 1, 8); Box("WallR", root, 8.5f, 3, 1, 8);
			Box("CrossbarL", root, -7.5f, 3.1f, 1, 0.2f); Box("CrossbarR", root, 7.5f, 3.1f, 1, 0.2f);

			Transform fx = Obj("Effect", root).transform;
			var result = Add<ResultManager_Head>(Obj("ResultManager_Head", root));
			var end = Add<GameEndHandler>(Obj("GameEndHandler", root), ("resultManager", result), ("effectAnchor", fx));
			var audience = Add<AudienceManager_Head>(Obj("Audience", root));
			var goals = new GoalBehavior[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject g = Box("Goal" + (i + 1), root, i == 0 ? -7.5f : 7.5f, 1.5f, 1, 3, "goal");
				g.GetComponent<TSBoxCollider2D>().isTrigger = true;
				goals[i] = Add<GoalBehavior>(g, ("playerNum", (GoalBehavior.PlayerNum)(i + 1)), ("gameEndHandler", end), ("audienceManager", audience), ("effectAnchor", fx),
					("scoreText", Add<TextMeshProUGUI>(Obj("Score" + (i + 1), root))));
			}
			var time = Add<Time_Head>(Obj("Time", root), ("gameEndHandler", end), ("goals", goals), ("timeText", Add<TextMeshProUGUI>(Obj("TimeText", root))));

			var players = new PlayerBehavior[2];
			var names = new TextMeshProUGUI[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject p = Obj("Player" + (i + 1), root, i == 0 ? -4 : 4, 0.6f, "Player");
				Body(p, 10, 0.6f, 0);
				GameObject look = Obj("Character", p);
				var parts = new Character_Head.BodyParts { bodyAnchor = look, rendererList = new MeshRenderer[9] };
				for (int k = 0; k < 9; k++) parts.rendererList[k] = Obj(((Character_Head.BodyPartsList)k).ToString(), look).AddComponent<MeshRenderer>();
				players[i] = Add<PlayerBehavior>(p, ("playerNum", (Scene_RandomMatch.PLAYER_NUM)(i + 1)), ("ownerIndex", i + 1),
					("character", Add<Character_Head>(look, ("bodyParts", parts))));
				names[i] = Add<TextMeshProUGUI>(Obj("Name" + (i + 1), root));
			}
			var manager = Add<HeadSoccerManager>(Obj("HeadSoccerManager", root), ("players", players), ("nameText", names));

			GameObject ball = Obj("Ball", root, 0, 4, "ball");
			Body(ball, 1, 0.3f, 0.8f);
			GameObject mesh = Obj("BallMesh", root, 0, 4);
			Add<LerpObject>(mesh, ("target", ball.transform));
			Add<BallBehavior>(ball, ("soccerManager", manager), ("createAnchor", Obj("BallAnchor", root, 0, 4)), ("mesh", mesh.AddComponent<MeshRenderer>()),
				("shadow", Add<Shadow_Head>(Obj("Shadow", root))), ("cutInManager", Add<CutInManager_Head>(Obj("CutIn", root))), ("effectAnchor", fx), ("time", time));
			root.SetActive(true);
		}

		static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, string tag = "Untagged")
		{
			var g = new GameObject(name) { tag = tag };
			g.transform.SetParent(parent.transform, false);
			g.transform.position = new Vector3(x, y, 0);
			return g;
		}
		static GameObject Box(string name, GameObject parent, float x, float y, float w, float h, string tag = "Untagged")
		{
			GameObject g = Obj(name, parent, x, y, tag);
			g.AddComponent<TSTransform2D>();
			g.AddComponent<TSBoxCollider2D>().size = new TSVector2(w, h);
			return g;
		}
		static void Body(GameObject g, float mass, float radius, float restitution)
		{
			g.AddComponent<TSTransform2D>();
			g.AddComponent<TSRigidBody2D>().mass = mass;
			var c = g.AddComponent<TSCircleCollider2D>();
			c.radius = radius; c.restitution = restitution;
		}
		/// <summary>A component with these serialized values; the rest get Unity's defaults.</summary>
		static T Add<T>(GameObject g, params (string field, object value)[] values) where T : Component
		{
			T c = g.AddComponent<T>();
			foreach (var v in values) Set(c, v.field, v.value);
			Engine.Fill(c, 0, new HashSet<Type> { typeof(T) });
			return c;
		}
		static void Set(object o, string name, object value) => SceneSetup.Set(o, name, value);
		static object Get(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>The second client: another device running the game, brought in by `click Opponent ...` or a test.</summary>
	public class Opponent : MonoBehaviour
	{
		PhotonPlayer mPlayer;
		float mReadyAt = -1;

		/// <summary>Random match: joins the room that waits for a player, or opens one in the lobby.</summary>
		public void Match(string nickName)
		{
			mPlayer = PhotonServer.Connect(nickName, (m, a) => Debug.Log("Opponent: RPC " + m));
			PhotonServer.JoinRandomOrCreate(mPlayer);
		}

		/// <summary>Room match: joins the room of that code.</summary>
		public void Join(string nickName, string code)
		{
			mPlayer = PhotonServer.Connect(nickName, (m, a) => Debug.Log("Opponent: RPC " + m));
			if (!PhotonServer.JoinRoom(mPlayer, code)) Debug.Log("Opponent: no room " + code);
		}

		/// <summary>As the room's master, its game sends Ready 4 s after the second player came (found, then turn the screen).</summary>
		void Update()
		{
			if (mPlayer == null) return;
			if (mReadyAt < 0 && PhotonServer.IsMaster(mPlayer) && PhotonServer.PlayerCount(mPlayer) == 2) mReadyAt = Time.time + 4;
			if (mReadyAt > 0 && Time.time >= mReadyAt) { mReadyAt = 0; PhotonServer.Rpc(mPlayer, "Ready"); }
		}
	}
}
