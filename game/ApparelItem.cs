using TorroNor;
using UnityEngine;
using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// This represents an apparel item.
/// </summary>
public class ApparelItem : TreeItem
{
	// public variables
	public GameObject mesh;
	/// <summary>
	/// Each item gets its own material instance, so recolouring one item leaves the shared asset
	/// alone.
	/// </summary>
	public Material material;
	
	// xml tree ID's
	private TreeItem moneyValue;
	private TreeItem bodyPartID;
	private TreeItem isLocked;
	private TreeItem isNotInStandalone;
	private TreeItem isVisible;
	private TreeItem isOwned;
	private TreeItem unlockCode;
	private TreeItem color;

	/// <summary>
	/// Prefix of the data tree paths built in setup; the trailing dot is required by that
	/// concatenation.
	/// </summary>
	public string location 						= "prototypes.apparelItems.";
	
	public string meshLocation 					= string.Empty;
	public string materialLocation 				= string.Empty;
	
	// array for referancing body parts
	private string[] bodyParts					= new string[]{"Hair", "Top", "Bottom", "Shoes", "Face"};
	/// <summary>
	/// Kept parallel to bodyParts: index n in both refers to the same body part, 0 hair to 4 face.
	/// </summary>
	private string[] bodyPartLocation			= new string[]{"hairs", "tops", "bottoms", "shoes", "faces"};
	
	/// <summary>
	///  the constructor
	/// </summary>
	public ApparelItem(){}
	
	/// <summary>
	/// A constructor that passes in an XML load string
	/// </summary>
	/// <param name="loadString">
	/// A <see cref="System.String"/> the XML load string
	/// </param>
	public ApparelItem(string loadString)
	{
		this.load(loadString);
	}
	
	/// <summary>
	/// This function gathers resources from the FacadeManager.Instance.
	/// </summary>
	public virtual void setup()
	{
		// init must run before the tree children below are read.
		this.init();


		
		// set the mesh - using the "mesh" element in the xml...
		string xmlAddress = this.location + bodyPartLocation[BodyPartID];

		// BodyPartID indexes both arrays, so it must be 0 to 4 or this throws.
		string bodyPartName = bodyParts[BodyPartID];
		
		if(this.getItem("mesh") != null)
		{
			
			// For hair with mesh "01" the path becomes prototypes.apparelItems.hairs.meshHair01.
			this.meshLocation = xmlAddress + ".mesh"+bodyPartName + this.getItem("mesh").Value.String;

			TreeItem meshTreeItem = FacadeManager.Instance.getItem(meshLocation);
			
			if(meshTreeItem != null)
			{
				mesh = meshTreeItem.Value.GetValue<GameObject>();
			}		
		}

		// Cleared first so a face, or an item without a material, saves an empty location that
		// load reads as no material.
		this.materialLocation = string.Empty;
		
		// set the material - using the "material" element in the xml... (faces don't support materials)
		if(this.getItem("material") != null && !this.getId().StartsWith("face_"))
		{
			
			
			this.materialLocation = xmlAddress +".mat" + bodyPartName + this.getItem("material").Value.String;
			
			if(FacadeManager.Instance.getItem(this.materialLocation) != null)
			{
				material = new Material(FacadeManager.Instance.getItem(this.materialLocation).Value.Material);
			}
		}
		// set the color from the color pallettes

		if(this.getItem("color") == null)
		{
			// Only parts below 4 get a random colour; faces keep the colour entry created empty.
			if(this.BodyPartID < 4)
			{
				// Random.Range with ints excludes the upper bound, giving indices 0 to 9.
				int colorIndex = UnityEngine.Random.Range(0,10);
				this.Color = Facades<CarouselFacade>.Instance.ColorPalettes[this.BodyPartID].getColor(colorIndex);
			}
		}
		else
		{
			color = this.getItem("color");
		}
		
		setClothingColor(Color);
	}
	
	/// <summary>
	/// Creates a copy of this this.
	/// </summary>
	/// <returns>
	/// The apparelItem copy.
	/// </returns>
	public GameObject createCopy()
	{
		// Applies the colour again right before the copy, because the colour may have changed
		// since setup.
		if(BodyPartID < 4) setClothingColor(Color);
		setSkinColor(Facades<CarouselFacade>.Instance.defaultSkinColor);
		
		Debug.Log("ABOUT TO CREATE: - " + meshLocation);
		
		// Throws if the mesh is null, which it is when setup found no mesh entry.
		GameObject newMesh = FacadeManager.kickStart.createObject(this.mesh) as GameObject;
		
		// A face item has no material of its own; its copy keeps the mesh's materials.
		if(material != null) newMesh.renderer.material = material;
		
		return newMesh;
	}
	
	
	/// <summary>
	/// Set the color of clothing apparel item
	/// </summary>
	/// <param name="_color">
	/// A <see cref="Color"/>
	/// </param>
	public void setClothingColor(Color _color)
	{
		// Stores the colour on the tree item first so saveString and copies see it.
		Color = _color;
		
		if(material != null)
		{
			material.SetColor("_ClothingColor", Color);
		}
		
		// Reading renderer.material makes the renderer use its own material instance.
		if(mesh != null && mesh.renderer.material != null)
		{
			mesh.renderer.material.SetColor("_ClothingColor", Color);
		}
	}
	
	/// <summary>
	/// Set colour for the skin
	/// </summary>
	/// <param name="_color">
	/// A <see cref="Color"/>
	/// </param>
	public void setSkinColor(Color _color)
	{
		if(material != null)
		{
			material.SetColor("_SkinColor", _color);
		}
		
		if(mesh != null && mesh.renderer.material != null)
		{
			mesh.renderer.material.SetColor("_SkinColor", _color);
		}
	}
	
	/// <summary>
	/// Determines whether this instance has the same color as the passed apparelItem
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance has same color as the specified apparelItem; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='apparelItem'>
	/// If set to <c>true</c> apparel item.
	/// </param>
	public bool hasSameColor(ApparelItem apparelItem)
	{
		
		// Compares the formatted strings, so colours that differ below the printed precision count
		// as equal.
		return Color.ToString() == apparelItem.Color.ToString();
	}


	/// <summary>
	/// Determines whether this instance is equal to the passed apparelItem.
	/// </summary>
	/// <returns>
	/// <c>true</c> this instance is equal to the specified apparelItem; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='apparelItem'>
	/// If set to <c>true</c> apparel item.
	/// </param>
	public bool IsEqual(ApparelItem apparelItem)
	{
		
		// Every item compared needs a mesh and a material, or this throws.
		return mesh.name == apparelItem.mesh.name &&
				material.name == apparelItem.material.name &&
				this.hasSameColor(apparelItem);
	}
	
	/// <summary>
	/// Gets a copy of this this.
	/// </summary>
	/// <returns>
	/// The copy <see cref="ApparelItem"/>.
	/// </returns>
	public ApparelItem getCopy()
	{
		ApparelItem copy = new ApparelItem();
		
		// if you try to create a refrence to the original gameobjects then copies would also be affected
		// e.g. the selected items etc. so create new objects and colour them
		copy.load(this.saveString());
		
		return copy;
	}

	/// <summary>
	/// returns a string that can be used as a save state
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string saveString()
	{
		return saveString(string.Empty);
	}
	
	/// <summary>
	/// returns a string that can be used as a save state
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string saveString(string _name)
	{
		// Root element name defaults to apparelItem when _name is empty.
		string returnString 			= "<"+(_name.Length == 0 ? "apparelItem" : _name)+">";
		returnString						+= "<id>"+ this.getId() +"</id>";
		returnString						+= "<MoneyValue>"+ this.MoneyValue +"</MoneyValue>";
		returnString						+= "<BodyPartID>"+ this.BodyPartID +"</BodyPartID>";
		returnString						+= "<IsLocked>"+ this.IsLocked +"</IsLocked>";
		returnString						+= "<IsNotInStandalone>"+ this.IsNotInStandalone +"</IsNotInStandalone>";
		returnString						+= "<IsVisible>"+ this.IsVisible +"</IsVisible>";
		returnString						+= "<IsOwned>"+ this.IsOwned +"</IsOwned>";
		// Invariant number format, so the comma stays only the separator that load splits on.
		returnString						+= "<Color>"+ Color.r.ToString(CultureInfo.InvariantCulture) +","+ Color.g.ToString(CultureInfo.InvariantCulture) +","+ Color.b.ToString(CultureInfo.InvariantCulture) +","+ Color.a.ToString(CultureInfo.InvariantCulture) +"</Color>";
		returnString						+= "<location>"+ this.location +"</location>";
		returnString						+= "<meshLocation>"+ this.meshLocation +"</meshLocation>";
		returnString						+= "<materialLocation>"+ this.materialLocation +"</materialLocation>";
		returnString 						+= "</"+(_name.Length == 0 ? "apparelItem" : _name)+">";
		
		return returnString;
	}
	
	/*
	 * creates this apparel item from an xml string
	 */
	public void load(string loadString)
	{
		XmlDocument loadStringXML				= new XmlDocument();
		loadStringXML.XmlResolver				= null;
		// Root must be the first node; a leading XML declaration would break the element lookups
		// below.
		loadStringXML.LoadXml(loadString);

		XmlNode rootNode						= loadStringXML.FirstChild;
		
		// Each element must be present or its lookup throws; load expects the full saveString
		// layout.
		this.id									= rootNode["id"].InnerText;
		this.location							= rootNode["location"].InnerText;
		this.meshLocation						= rootNode["meshLocation"].InnerText;
		this.materialLocation					= rootNode["materialLocation"].InnerText;
		
		TreeItem meshTreeItem 					= FacadeManager.Instance.getItem(meshLocation);
		// The mesh location must resolve in the facade tree or this throws.
		this.mesh 								= meshTreeItem.Value.GetValue<GameObject>();
		
		// An empty material location means no material, as saved for faces.
		if(this.materialLocation.Length > 0)
		{
			this.material 							= new Material(FacadeManager.Instance.getItem(this.materialLocation).Value.Material);
		}
			
		this.MoneyValue							= int.Parse(rootNode["MoneyValue"].InnerText);
		this.BodyPartID							= int.Parse(rootNode["BodyPartID"].InnerText);
		
		// Exactly four comma-separated floats, r,g,b,a, are expected.
		string[] colorParts						= rootNode["Color"].InnerText.Split(',');
		
		Color									= new Color( float.Parse(colorParts[0], CultureInfo.InvariantCulture), float.Parse(colorParts[1], CultureInfo.InvariantCulture),float.Parse(colorParts[2], CultureInfo.InvariantCulture), float.Parse(colorParts[3], CultureInfo.InvariantCulture));
		
		this.IsNotInStandalone					= bool.Parse(rootNode["IsNotInStandalone"].InnerText);
		this.IsLocked							= bool.Parse(rootNode["IsLocked"].InnerText);
		this.IsVisible							= bool.Parse(rootNode["IsVisible"].InnerText);
		this.IsOwned							= bool.Parse(rootNode["IsOwned"].InnerText);
	}
	
	// getters and setters

	public int BodyPartID 
	{
		get 
		{	
			// The child entry is looked up once and cached; the LEAVE mode is passed on every
			// lookup.
			if(bodyPartID == null)
				bodyPartID = this.getItem("bodyPart",TorroNor.TreeItem.CreationMode.LEAVE);

			return bodyPartID.Value.Int;
		}
		set 
		{
			if(bodyPartID == null)
				bodyPartID = this.getItem("bodyPart",TorroNor.TreeItem.CreationMode.LEAVE);
			
			bodyPartID.Value.Int = value;
		}
	}
	
	public int MoneyValue 
	{
		get
		{
			if(moneyValue == null)
				moneyValue = this.getItem("money",TorroNor.TreeItem.CreationMode.LEAVE);
	
			return moneyValue.Value.Int; 
		}
		set 
		{
			if(moneyValue == null)
				moneyValue = this.getItem("money",TorroNor.TreeItem.CreationMode.LEAVE);

			moneyValue.Value.Int = value;
		}
	}
	
	public bool IsLocked
	{
		get
		{
			if(isLocked == null)
				isLocked = this.getItem("isLocked",TorroNor.TreeItem.CreationMode.LEAVE);
	
			return isLocked.Value.Bool;
		}
		set
		{
			if(isLocked == null)
				isLocked = this.getItem("isLocked",TorroNor.TreeItem.CreationMode.LEAVE);

			isLocked.Value.Bool = value;
		}
	}

	public bool IsNotInStandalone 
	{
		get
		{
			if(isNotInStandalone == null)
				isNotInStandalone = this.getItem("isNotInStandalone",TorroNor.TreeItem.CreationMode.LEAVE);

			return isNotInStandalone.Value.Bool;
		}
		set
		{
			if(isNotInStandalone == null)
				isNotInStandalone = this.getItem("isNotInStandalone",TorroNor.TreeItem.CreationMode.LEAVE);

			isNotInStandalone.Value.Bool = value;
		}
	}
	
	public bool IsVisible
	{
		get
		{
			if(isVisible == null)
			{
				// When the entry is missing it is created and set to true, so items default to
				// visible.
				if(this.getItem("isVisible")== null)
				{
					isVisible = this.getItem("isVisible",TorroNor.TreeItem.CreationMode.LEAVE);
					this.IsVisible = true;
				}
				else
				{
					isVisible = this.getItem("isVisible");	
				}
			}
	
			return isVisible.Value.Bool;
		}
		set
		{
			if(isVisible == null)
				isVisible = this.getItem("isVisible",TorroNor.TreeItem.CreationMode.LEAVE);

			isVisible.Value.Bool = value;
		}
	}

	public bool IsOwned
	{
		get
		{
			if(isOwned == null)
				isOwned = this.getItem("isOwned",TorroNor.TreeItem.CreationMode.LEAVE);
			
			return isOwned.Value.Bool;
		}
		set
		{
			if(isOwned == null)
				isOwned = this.getItem("isOwned",TorroNor.TreeItem.CreationMode.LEAVE);
				
			isOwned.Value.Bool = value;
		}
	}

	public string UnlockCode
	{
		get
		{
			if(unlockCode == null)
				unlockCode = this.getItem("unlockCode",TorroNor.TreeItem.CreationMode.LEAVE);
	
			return unlockCode.Value.String;
		}
		set
		{
			if(unlockCode == null)
				unlockCode = this.getItem("unlockCode",TorroNor.TreeItem.CreationMode.LEAVE);
			
			unlockCode.Value.String = value;
		}
	}

	public Color Color
	{
		get
		{
			if(color == null)
				color = this.getItem("color",TorroNor.TreeItem.CreationMode.LEAVE);
	
			return color.Value.Colour;
		}
		set
		{
			if(color == null)
				color = this.getItem("color",TorroNor.TreeItem.CreationMode.LEAVE);

			color.Value.Colour = value;
		}
	}
}
