// The mini game scene's layout as plain data: the kicker with the ball and the aim cursor, a board of nine targets
// six metres ahead with its backstop, the "Goal" trigger behind the board, the pitch, the touch controller and the
// dialogs and result panel.
using System.Linq;
using UnityEngine;

namespace Host
{
	static class SetupMiniGame
	{
		/// <summary>The targets' points, in board order (left to right, bottom to top).</summary>
		static readonly int[] TARGET_POINT = { 50, 50, 50, 100, 100, 100, 150, 150, 300 };

		public static void Register()
		{
			Engine.RegisterPrefab("Scene_MiniGame", BuildMiniGame);
		}

		static GameObject BuildMiniGame()
		{
			Scene_MiniGame scene = Engine.Build<Scene_MiniGame>();
			Transform root = scene.transform;
			SetupGacha.Get<Camera>(scene, "mainCamera").transform.SetParent(SetupGacha.Child(root, "CameraRig", Vector3.zero).transform, false);
			GameObject timeDialog = SetupGacha.Get<GameObject>(scene, "timeCheckDialog");
			SetupGacha.Get<TMPro.TextMeshPro>(scene, "timeText").transform.SetParent(timeDialog.transform, false);

			// The kicker faces the board with the ball at its feet; it stands still (all positions frozen).
			MiniGameCharacter chara = Engine.Build<MiniGameCharacter>("MiniGameCharacter", root);
			chara.gameObject.SetActive(true);
			chara.gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			chara.GetComponent<Rigidbody>().isKinematic = true;
			object parts = SetupGacha.Get<object>(chara, "bodyParts");
			SceneSetup.Set(parts, "rendererList", Enumerable.Range(0, 9).Select(i => SetupGacha.Child(chara.transform, "Part" + i, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>()).ToArray());
			SceneSetup.Set(chara, "bodyParts", parts);
			MiniGameBall ball = SetupGacha.Get<MiniGameBall>(chara, "ball");
			ball.transform.localPosition = new Vector3(0, 0.11f, 0.5f);
			ball.tag = "Ball";
			ball.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			ball.GetComponent<Rigidbody>().mass = 0.12f;
			SphereCollider ballCollider = ball.gameObject.AddComponent<SphereCollider>();
			ballCollider.radius = 0.11f;
			ballCollider.material = new PhysicMaterial { bounciness = 0.5f };

			// The board: three rows of three targets, frozen until the ball hits them, with a backstop behind each.
			var target = new MiniGameTarget[TARGET_POINT.Length];
			var reserve = new BoxCollider[TARGET_POINT.Length];
			for (int i = 0; i < target.Length; i++)
			{
				Vector3 pos = new Vector3(-2 + 2 * (i % 3), 0.5f + 0.75f * (i / 3), 6);
				target[i] = SetupGacha.Child(root, "Target" + i, pos, typeof(BoxCollider), typeof(Rigidbody), typeof(MiniGameTarget)).GetComponent<MiniGameTarget>();
				target[i].tag = "MiniGameTarget";
				target[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				target[i].GetComponent<Rigidbody>().mass = 0.0002f;
				SceneSetup.Set(target[i], "point", TARGET_POINT[i]);
				reserve[i] = SetupGacha.Child(root, "Backstop" + i, pos + new Vector3(0, 0, 0.45f), typeof(BoxCollider)).GetComponent<BoxCollider>();
				reserve[i].size = new Vector3(1.9f, 0.72f, 0.2f);
			}
			SceneSetup.Set(scene, "targetObj", target);
			SceneSetup.Set(ball, "targetCollider", target.Select(t => t.GetComponent<BoxCollider>()).ToArray());
			SceneSetup.Set(ball, "reserveTargetCollider", reserve);

			GameObject goal = SetupGacha.Child(root, "Goal", new Vector3(0, 1, 7.1f), typeof(BoxCollider));
			goal.tag = "Goal";
			goal.GetComponent<BoxCollider>().isTrigger = true;
			goal.GetComponent<BoxCollider>().size = new Vector3(8, 2, 2);
			SetupGacha.Child(root, "Pitch", new Vector3(0, -0.5f, 5), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(40, 1, 40);

			// Touch input: the controller with its two sticks (no touch area: the whole screen).
			ControllerManager controller = SetupGacha.Child(root, "ControllerManager", Vector3.zero, typeof(ControllerManager)).GetComponent<ControllerManager>();
			var stick = new ControllerManager.StickObj[2];
			for (int i = 0; i < stick.Length; i++)
			{
				Transform back = SetupGacha.Child(controller.transform, "StickBack" + i, Vector3.zero).transform;
				stick[i] = new ControllerManager.StickObj { back = back, stick = SetupGacha.Child(back, "Stick", Vector3.zero).transform, button = SetupGacha.Child(back, "Button", Vector3.zero).transform };
			}
			SceneSetup.Set(controller, "stickObj", stick);

			MiniGameResult result = SetupGacha.Get<MiniGameResult>(scene, "miniGameResult");
			SceneSetup.Set(result, "scene_MiniGame", scene);
			Transform resultObj = SetupGacha.Get<GameObject>(result, "resultObj").transform;
			SetupGacha.Get<TMPro.TextMeshPro>(result, "scoreText").transform.SetParent(resultObj, false);
			SetupGacha.Get<TMPro.TextMeshPro>(result, "pointText").transform.SetParent(resultObj, false);
			return scene.gameObject;
		}
	}
}
