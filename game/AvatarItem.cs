/*
 * Builds an avatar from five apparel parts plus three separately colored face materials, and turns
 * it into and out of an XML string. The TreeItem constructor and load both fill Hair, Top, Bottom,
 * Shoes and Face, call updateItemLists so apparelItems matches them, build three face materials
 * with the custom shader, then call setSkinColor to push the skin color into every part and face
 * material. Face colors and face materials are parallel lists indexed eyes, cheek, mouth. getCopy
 * writes saveString and reads it back with load on a fresh instance.
 */
using UnityEngine;
using System.Collections.Generic;
using TorroNor;
using System.Xml;
using System.Globalization;

public class AvatarItem : TreeItem
{
	
	/// <summary>
	/// Rebuilt by updateItemLists in the order hair, top, bottom, shoes, face; the carousel reads
	/// the first four by index as its reels, so the order matters.
	/// </summary>
	public List<ApparelItem> apparelItems;
	public ApparelItem Hair;
	public ApparelItem Face;
	public ApparelItem Top;
	public ApparelItem Bottom;
	public ApparelItem Shoes;
	public Color skinColor;
	
	/// <summary>
	/// Index 0 eyes, 1 cheek, 2 mouth, matching faceParts and the face renderer's material slots;
	/// saveString and setLipColor assume three entries.
	/// </summary>
	public List<Color> faceColors;
	public List<Material> faceMaterials;
	
	
	/// <summary>
	/// Prefix for every face-material lookup path built in the constructor and in load.
	/// </summary>
	public string location = "prototypes.apparelItems.";
	private string[] faceParts = new string[] {"eyes", "cheek", "mouth"};
	
	public string avatarName = "undefined";
	public string avatarImage = string.Empty;
	
	/// <summary>
	/// Leaves the parts null and the face lists empty, so saveString cannot run until load has
	/// filled them; getCopy calls load for this.
	/// </summary>
	public AvatarItem()
	{	
		apparelItems = new List<ApparelItem>();
		faceColors = new List<Color>();
		faceMaterials = new List<Material>();
	}
	
	// Construct from Avatar Xml TreeItem
	public AvatarItem(TreeItem avatarTreeItem)
	{	
		faceColors = new List<Color>();
		faceMaterials = new List<Material>();
		
		avatarName = avatarTreeItem.getId();			// get name
		skinColor = avatarTreeItem.getItem("skin").Value.Colour;		// get skin colour
		
		
		Hair = (ApparelItem)avatarTreeItem.getItem("hair");
		Top = (ApparelItem)avatarTreeItem.getItem("top");
		Bottom = (ApparelItem)avatarTreeItem.getItem("bottom");
		Shoes = (ApparelItem)avatarTreeItem.getItem("shoes");
		
		// face
		Face = (ApparelItem)avatarTreeItem.getItem("face");
		
		updateItemLists();
			
		// Each part is set up before the face renderer's materials are replaced below.
		foreach(ApparelItem ai in apparelItems) ai.setup();
		Face.mesh.renderer.materials = new Material[3];
		
		for (int i=0; i<faceParts.Length; ++i) {
			
			TreeItem faceItem = avatarTreeItem.getItem("face_"+faceParts[i]);
		
			string key = faceParts[i];
			if (key=="eyes") {key = "Eyes";}
			// Only eyes is capitalised: a material value of 2 gives
			// prototypes.apparelItems.faces.matFace_Eyes2 for eyes and
			// prototypes.apparelItems.faces.matFace_cheek2 for cheek.
			string path = location + "faces." + "matFace_" + key + faceItem.getItem("material").Value.String ;
			// A new material copied from the shared prototype, so this avatar's color changes stay
			// on its own instance.
			Material faceMat = new Material(FacadeManager.Instance.getItem(path).Value.Material);
			
			
			faceMat.shader = Shader.Find("Custom/FriendsShader");
			
			faceMaterials.Add(faceMat);
			Face.mesh.renderer.materials[i] = faceMat;
			
			if (faceItem.getItem ("color") != null) {
				faceColors.Add(faceItem.getItem ("color").Value.Colour);
			} else {
				// A face part with no color entry defaults to blue.
				faceColors.Add (Color.blue);
			}
		}
		
		
		// Unity's materials getter returns a copy of the array, so the whole array is assigned
		// here to install the three materials on the renderer.
		Face.mesh.renderer.materials = new Material[] {
			faceMaterials[0], 
			faceMaterials[1], 
			faceMaterials[2]
		};
		
		// Runs after updateItemLists so every part, Face included, receives the skin color.
		setSkinColor(skinColor);
	}
	


	public void setEyeColor(Color _color) {
		
		// Index 0 is the eyes; updateFaceColors then rewrites clothing and skin color on every
		// face material.
		faceColors[0] = _color;
		updateFaceColors();
		
		Face.mesh.renderer.materials[0].SetColor("_ClothingColor", _color);	
		Debug.Log("HERE");
	}
	
	public void setLipColor(Color _color) {
		
		// Index 2 is the mouth entry of faceParts.
		faceColors[2] = _color;
		updateFaceColors();
	}
	
	public void updateFaceColors() {
		
		for(int i=0; i<faceColors.Count; ++i) {
			// Expects the face renderer to have at least as many materials as there are face
			// colors.
			Face.mesh.renderer.materials[i].SetColor("_ClothingColor", faceColors[i]);
			Face.mesh.renderer.materials[i].SetColor("_SkinColor", skinColor);
		}
	
	}
	
	public void updateItemLists()
	{
		apparelItems = new List<ApparelItem>();
		apparelItems.Add(Hair);
		apparelItems.Add(Top);
		apparelItems.Add(Bottom);
		apparelItems.Add(Shoes);			
		apparelItems.Add(Face);
	}
	
	public void setSkinColor(Color _color)
	{	
		skinColor = _color;
		
		// The avatar named Default also sets the carousel's default skin, which createGameObject
		// applies to reel items before copying them.
		if(avatarName == "Default") Facades<CarouselFacade>.Instance.defaultSkinColor = skinColor;
		
		foreach(ApparelItem ai in apparelItems) ai.setSkinColor(skinColor);
		foreach(Material fm in faceMaterials) fm.SetColor("_SkinColor", skinColor);
		
		updateFaceColors();
	}
	
	/// <summary>
	/// reelID follows the carousel reel order 0 hair, 1 top, 2 bottom, 3 shoes; 4 swaps only the
	/// three face materials and keeps Face and faceColors; any other value changes no part but
	/// still rebuilds apparelItems.
	/// </summary>
	public void updatePart(int reelID, ApparelItem apparelItem)
	{
		switch(reelID) {
			case 0:		Hair = apparelItem.getCopy();				break;
			case 1:		Top = apparelItem.getCopy();				break;
			case 2:		Bottom = apparelItem.getCopy();			break;
			case 3:		Shoes = apparelItem.getCopy();			break;
			case 4:
			{
				// The chosen face item's renderer needs at least three materials.
				Material[] faceMats = apparelItem.mesh.renderer.materials;
				Face.mesh.renderer.materials = new Material[] { faceMats[0], faceMats[1], faceMats[2] };
				faceMaterials = new List<Material> { faceMats[0], faceMats[1], faceMats[2] };
				break;
			}
			
		}
		updateItemLists();
	}
	
	public AvatarItem getCopy()
	{
		AvatarItem newAvatarItem = new AvatarItem();
		
		string avatarString = saveString();
		
		newAvatarItem.load(avatarString);
			
		return newAvatarItem;
	}
	
	
	public string saveString()
	{
		// Output is a single avatar element with no XML declaration, so load can take
		// doc.FirstChild as the avatar node.
		string avatarString = "<avatar>";
		
		avatarString += xmlNode("id", getId());
		avatarString += xmlNode("avatarName", avatarName);
		avatarString += xmlNode("skinColor", col(skinColor));
		
		avatarString += xmlNode("faceColors0", col(faceColors[0]));
		avatarString += xmlNode("faceColors1", col(faceColors[1]));
		avatarString += xmlNode("faceColors2", col(faceColors[2]));
		
		// Only material names are saved; load looks each up at location + "faces.mat" + name, so
		// the name must be that path's suffix.
		avatarString += xmlNode("faceMaterials0", faceMaterials[0].name);
		avatarString += xmlNode("faceMaterials1", faceMaterials[1].name);
		avatarString += xmlNode("faceMaterials2", faceMaterials[2].name);

		avatarString += Hair.saveString("hair");		
		avatarString += Top.saveString("top");		
		avatarString += Bottom.saveString("bottom");		
		avatarString += Shoes.saveString("shoes");		
		avatarString += Face.saveString("face");		
	
		avatarString += "</avatar>";
		
				
		return avatarString;
	}
	
	public void load(string loadString)
	{
		// An empty string logs and returns, leaving every field as it was.
		if(loadString.Length == 0) {
			Debug.Log("****  COULDN'T LOAD AVATARITEM - loadString was empty");
			return;
			}
				
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(loadString);
						
		XmlNode node = doc.FirstChild;
		
		// Each child read here must exist; a missing element yields a null node and an exception.
		id = node["id"].InnerText;
		avatarName = node["avatarName"].InnerText;
		skinColor = col(node["skinColor"].InnerText);

		
		Hair = new ApparelItem(node["hair"].OuterXml);
		Top = new ApparelItem(node["top"].OuterXml);
		Bottom = new ApparelItem(node["bottom"].OuterXml);
		Shoes = new ApparelItem(node["shoes"].OuterXml);
		Face = new ApparelItem(node["face"].OuterXml);
		
		// Rebuilt before setSkinColor at the end, which walks apparelItems.
		updateItemLists();
			
		faceColors = new List<Color>();
		faceColors.Add(col(node["faceColors0"].InnerText));
		faceColors.Add(col(node["faceColors1"].InnerText));
		faceColors.Add(col(node["faceColors2"].InnerText));
				
		faceMaterials = new List<Material>();
		
		Face.mesh.renderer.materials = new Material[3];
		for (int i=0; i<3; ++i) {
			
			string key = node["faceMaterials"+i].InnerText;
			
			TreeItem faceMaterialItem = FacadeManager.Instance.getItem(location+"faces.mat"+key);
			Material mat = new Material (faceMaterialItem.Value.Material);

			
			mat.shader = Shader.Find("Custom/FriendsShader");
			
			faceMaterials.Add(mat);
			Face.mesh.renderer.materials[i] = mat;
		}
		
		// Assigned as a whole for the same reason as in the constructor: the materials getter
		// returns a copy.
		Face.mesh.renderer.materials = new Material[] {
			faceMaterials[0], 
			faceMaterials[1], 
			faceMaterials[2]
		};
		setSkinColor(skinColor);
		
	}
	
	/// <summary>
	/// Values are inserted without escaping, so they must not contain XML markup characters.
	/// </summary>
	private string xmlNode(string node, string val)
	{
		return "<"+node+">"+val+"</"+node+">";
	}
	
	private string col(Color _col)
	{
		// Format is "r,g,b,a", e.g. "1,0.5,0,1", in the invariant culture; col(string) splits it
		// back on commas.
		return _col.r.ToString(CultureInfo.InvariantCulture)+","
			+_col.g.ToString(CultureInfo.InvariantCulture)+","
			+_col.b.ToString(CultureInfo.InvariantCulture)+","
			+_col.a.ToString(CultureInfo.InvariantCulture);
	}
	
	private Color col(string _col)
	{
		string[] colParts = _col.Split(',');
		// Needs all four parts, in the invariant culture that col(Color) writes.
		return new Color (float.Parse(colParts[0], CultureInfo.InvariantCulture), float.Parse(colParts[1], CultureInfo.InvariantCulture), float.Parse(colParts[2], CultureInfo.InvariantCulture), float.Parse(colParts[3], CultureInfo.InvariantCulture));
	}
	
}
