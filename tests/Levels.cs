using TorroNor;
using UnityEngine;

/// <summary>
/// The objects of the game's levels, which are engine scenes and so not written: tests that play
/// a level build what the config and the code name, as their input. Pass Levels.Build to Boot.
/// </summary>
public static class Levels
{
	public static void Build(string level)
	{
		if (level == "FrontGarden") FrontGarden();
		else if (level == "Bedroom") Bedroom();
	}

	/// <summary>The garden of the menu. (owned by the "menu" developer)
	/// Seen from the Main Camera at the origin looking along +z, 10 units away: a bonus item (tagged
	/// itemBonus) on the left, the wheel (WheelSpinner, its collider a child tagged itemWheel) in the
	/// middle, the girl on the right; the bonus glow, the highlight's particles and light, the girl's
	/// view locator and the cameras of an item visit.</summary>
	public static void FrontGarden()
	{
		GameObject bonus = new GameObject("Flowers");
		bonus.tag = "itemBonus";
		bonus.transform.position = new Vector3(-4, 0, 10);
		bonus.AddComponent<Collider>();
		bonus.AddComponent<ParticleEmitter>().emit = false;
		GameObject wheel = Parsable("WheelSpinner", new Vector3(0, 0, 10));
		wheel.AddComponent<GameItem_WheelSpinner>().categories = new string[] { "hair", "top", "bottom", "shoes" };
		GameObject wheelFace = new GameObject("Wheel");
		wheelFace.tag = "itemWheel";
		wheelFace.AddComponent<Collider>();
		wheelFace.transform.position = wheel.transform.position;
		wheelFace.transform.parent = wheel.transform;
		Girl("Girl", new Vector3(4, 0, 10)).AddComponent<Collider>();
		Parsable("Locator_gardenView", Vector3.zero);
		Parsable("Glow_bonus", bonus.transform.position).AddComponent<ParticleEmitter>().emit = false;
		Parsable("Particles", Vector3.zero).AddComponent<ParticleEmitter>();
		Parsable("GlowLight", Vector3.zero).AddComponent<Light>();
		new GameObject("MoveCam").AddComponent<Camera>();
		new GameObject("GirlCam").AddComponent<Camera>();
	}

	/// <summary>The room of both modes. (owned by the "timed" developer)
	/// The room's camera (and the Main Camera) stand at the origin looking along +z: the four clothes
	/// items (colliders tagged itemHair, itemTop, itemBottom, itemShoes) stand 10 units away above
	/// the middle of the screen; the girl (with a collider) stands 8 units away below it, on the
	/// start and dress-up locators, with each item's path locator beside her towards it; the
	/// friend and the carousel stand behind the camera, out of sight.</summary>
	public static void Bedroom()
	{
		Girl("Girl", new Vector3(0, -2, 8)).AddComponent<Collider>();
		Girl("Girl_Compare", new Vector3(0, 0, -20));
		Parsable("Locator_bedroomStart", new Vector3(0, -2, 8));
		Parsable("Locator_dressUpAreaMain", new Vector3(0, -2, 8));
		Parsable("Locator_DressAreaCam", new Vector3(0, 0, 2));
		Parsable("Locator_GirlCam", Vector3.zero);
		string[] parts = { "Hair", "Top", "Bottom", "Shoes" };
		for (int i = 0; i < parts.Length; i++)
		{
			float x = i * 3 - 4.5f;
			GameObject item = new GameObject("item" + parts[i]);
			item.tag = "item" + parts[i];
			item.transform.position = new Vector3(x, 2, 10);
			item.AddComponent<Collider>();
			Parsable("PathLocator_" + parts[i], new Vector3(x / 3, -2, 8));
		}
		foreach (string cam in new string[] { "MoveCam", "GirlCam", "BedroomMoveCam", "PictureCam" })
		{
			Parsable(cam, Vector3.zero).AddComponent<Camera>();
		}
		GameObject carousel = Parsable("Carousel", new Vector3(0, 0, -10));
		carousel.AddComponent<GameItem_Carousel>().nodes = new Transform[] { carousel.transform, carousel.transform };
	}

	/// <summary>An object tagged Parsable: the scene facade makes it a game item by its name.</summary>
	static GameObject Parsable(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.tag = "Parsable";
		go.transform.position = position;
		return go;
	}

	/// <summary>A girl: a copy of every clothes and face mesh of the prototypes as children, and
	/// the animations the code plays.</summary>
	static GameObject Girl(string name, Vector3 position)
	{
		GameObject girl = Parsable(name, position);
		foreach (string mesh in new string[] { "H_01", "H_02", "H_03", "T_01", "T_02", "T_03", "L_01", "L_02", "L_03", "S_01", "S_02", "S_03", "F_01" })
		{
			GameObject part = (GameObject)Object.Instantiate(FacadeManager.Instance.getItem(FacadeManager.Instance.getItem("lookUp." + mesh).Value.String).Value.GameObject);
			part.name = mesh;
			part.transform.parent = girl.transform;
		}
		Animation animation = girl.AddComponent<Animation>();
		foreach (string clip in new string[] { "happy_idle", "walking_8", "joyful_jump", "dance", "nina@bored", "nina@wave", "turn_left", "turn_right" })
		{
			animation.AddClip(new AnimationClip(), clip);
		}
		return girl;
	}
}
