using System;
using System.Linq;
using TorroNor;
using UnityEngine;
using Xunit;

public class FreestyleTests : GameTest
{
	static GameObject Part(string name, Vector3 pos, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = pos;
		return go;
	}

	static void Girl(string name, Vector3 pos)
	{
		GameObject girl = Part(name, pos, "Parsable");
		girl.AddComponent<Collider>().radius = 1f;
		Animation anim = girl.AddComponent<Animation>();
		foreach (string clip in new[] { "happy_idle", "walking_8", "joyful_jump", "dance" }) anim.AddClip(new AnimationClip(), clip);
		foreach (string mesh in new[] { "H_01", "H_02", "H_03", "T_01", "T_02", "T_03", "L_01", "L_02", "L_03", "S_01", "S_02", "S_03", "F_01" })
		{
			GameObject part = (GameObject)UnityEngine.Object.Instantiate(Engine.Prefab(mesh));
			part.name = mesh;
			part.transform.parent = girl.transform;
		}
	}

	static void Room(string level)
	{
		if (level != "Bedroom") return;
		foreach (string cam in new[] { "MoveCam", "GirlCam", "BedroomMoveCam" }) new GameObject(cam).AddComponent<Camera>();
		Part("PictureCam", Vector3.zero, "Parsable").AddComponent<Camera>();
		Girl("Girl", new Vector3(3, 0, 10));
		Girl("Girl_Compare", new Vector3(-30, 0, 10));
		GameObject carousel = Part("Carousel", new Vector3(0, 0, 12), "Parsable");
		carousel.AddComponent<GameItem_Carousel>().nodes = new[] { carousel.transform, carousel.transform };
		Part("Locator_dressUpAreaMain", new Vector3(3, 0, 10), "Parsable");
		Part("Locator_GirlCam", Vector3.zero, "Parsable");
		Part("PathLocator_Top", new Vector3(2, 0, 9), "Parsable");
		Part("Wardrobe", new Vector3(-3, 0, 10), "itemTop").AddComponent<Collider>().radius = 1f;
	}

	[Fact]
	public void Scratch()
	{
		StartService(true, 100);
		BootWithService(Room);
		Assert.True(GameSetup.RunUntilMainScreen());
		Engine.PressKey(KeyCode.B);
		Frames(120);
		Engine.Log.Add("=== click wardrobe");
		Engine.Click(312, 384);
		Frames(300);
		Engine.Log.Add("=== screens dressUp " + Facades<ScreenFacade>.Instance.isShowing("dressUpScreen"));
		CarouselFacade c = Facades<CarouselFacade>.Instance;
		Engine.Log.Add("=== highlighted " + c.currentHighlightedItem().getId());
		object du = FacadeManager.Instance.getItem("facades.screenFacade.dressUpScreen");
		ComponentGroup ag = (ComponentGroup)typeof(FriendsScreen).GetField("actionGrp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(du);
		Engine.Log.Add("=== action " + ag.containingBox + " " + ag.currentMovementState);
		Engine.Click(70, 384);
		Frames(60);
		Engine.Log.Add("=== highlighted " + c.currentHighlightedItem().getId());
		Engine.Click(323 + 11.5f + 72 * 3 + 30, 648 + 30);
		Frames(30);
		Engine.Log.Add("=== colour " + c.currentColorID);
		Engine.Click(947, 702);
		Frames(60);
		Engine.Log.Add("=== dressUp " + Facades<ScreenFacade>.Instance.isShowing("dressUpScreen") + " score " + Facades<FriendsGameSceneFacade>.Instance.Score);
		System.IO.File.WriteAllLines("/tmp/free/log.txt", Engine.Log);
	}
}
