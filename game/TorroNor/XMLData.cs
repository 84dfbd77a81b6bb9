/*
 * Loads the game's XML configuration into the FacadeManager tree at startup and converts between
 * XML and tree items. init runs first and lets a web player take a "config" boot parameter as
 * inline XML or a URL. init2 then adds the bundled kickstart XML assets and, if configured,
 * downloads a localisation file. init3 ends the chain by calling setupTwo. Downloads run as a
 * coroutine and resume the chain from their completion callbacks, and parsed attribute values may
 * contain [KEY] tokens replaced with paths or other tree values.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using System.Xml;

namespace TorroNor
{
	public class XMLData
	{
		static string PREPEND_FILE_PATH = Application.isEditor?"file:///":"";
		 static string FULL_DATA_PATH = PREPEND_FILE_PATH+Application.dataPath;
		static string APP_DATA_PATH = Application.dataPath;
		
		public delegate void XMLReturnFunction(WWW wwwObject); 
		/// <summary>
		/// Only one download can be pending at a time: a second loadXML before the first finishes
		/// replaces the callback and WWW that the waiting coroutine will use.
		/// </summary>
		XMLReturnFunction onXMLComplete;
		Coroutine xmlLoader;
		public WWW xmlwww;
		
		public const string PLAYER_PREFS = "PLAYER_PREFS";
		public const string API = "API";
		static string PLAYER_PREFS_XML_ID = "saveData";
		
		//Did the booter url use external config?
		bool hasUsedExternalConfig = false;
		
		public XMLData()
		{
		}

		public void init()
		{
			//Note:if web player, try to find the boot parameter first
			if(Application.isWebPlayer)
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log("Boot params: "+Application.srcValue);
				}
				//Check booter for external config url
				string[] bootparams = Application.srcValue.Split('?');
				if(bootparams.Length > 1)
				{
					bootparams = bootparams[1].Split('&');
					foreach(string bootparam in bootparams)
					{
						string[] res = bootparam.Split(new char[] {'='}, 2);
						switch(res[0])
						{
						case "config":
							if(res.Length < 2 || res[1].Length == 0)
								break;
							//Try load external XML first. If fails, at the end of it, load internal config/options
							hasUsedExternalConfig = true;
							// Inline XML is added at once and init2 runs now; a URL is downloaded
							// instead, and XMLLoadComplete calls init2 when it arrives.
							if(res[1][0] == '<')
							{
								addXMLFromString(res[1]);
								init2();
							}
							else
								loadXML( res[1], XMLLoadComplete);
							break;
						}
					}
					// When a config parameter was used, init2 is reached through the branch above
					// instead.
					if(!hasUsedExternalConfig)
						init2();
				}
				else
				{
					init2();
				}
			}
			else
				init2();
		}
		
		public void init2()
		{
			foreach (TextAsset xml in FacadeManager.kickStart.xmls) {
				if (xml != null)
				{
					// The external config stands in for the bundled "config" asset, so that asset
					// is skipped.
					if (hasUsedExternalConfig && Application.isWebPlayer &&  (xml.name == "config")) 
					{
						//Ignore the main config if it's the web player and config came from external path
						continue;
					}
					if(Debug.isDebugBuild)
					{
						Debug.Log ("Loading: " + xml.name);
					}
					addXMLFromString (xml.text);
				}
			}
			
			// Read after the bundled files are merged, so the localisation location can come from
			// any of them; both branches end in init3.
			TreeItem xmlLoc = FacadeManager.Instance.getItem("config.fileLocation.localisation");
			if(xmlLoc != null)
			{
				loadXML(xmlLoc.Value.String,XMLLoadComplete_Loc);
			}
			else
				init3();
		}
		
		public void loadXML(string xmlurl,XMLReturnFunction onXMLComplete)
		{
			this.onXMLComplete = onXMLComplete;
			xmlwww = new WWW(xmlurl );
			xmlLoader = FacadeManager.kickStart.StartCoroutine(XMLWaitForLoad());
		}
		
		public IEnumerator XMLWaitForLoad()
		{
			
			// Suspends until the download finishes; the callback then runs whether or not the
			// download succeeded.
			yield return xmlwww;
			FacadeManager.kickStart.StopCoroutine(xmlLoader.ToString());
			onXMLComplete(xmlwww);
			
		}
		
		public void XMLLoadComplete(WWW wwwObject)
		{
			string xmlString = wwwObject.text;
			if(Debug.isDebugBuild)
				Debug.Log ("WWW.text = " + xmlString);
			if(!string.IsNullOrEmpty(xmlString))
				addXMLFromString(xmlString);
			else
				hasUsedExternalConfig = false;
			init2();
		}
		
		public void XMLLoadComplete_Loc(WWW wwwObject)
		{
			string xmlString = wwwObject.text;
			if(Debug.isDebugBuild)
				Debug.Log ("Localisation WWW.text = " + xmlString);
			if(!string.IsNullOrEmpty(xmlString))
				addXMLFromString(xmlString);
			init3();
		}
		/// <summary>
		/// Runs the second setup stage.
		/// </summary>
		private void init3()
		{
			FacadeManager.Instance.setupTwo();
		}
		/// <summary>
		/// creates a TreeItem from XML.
		/// </summary>
		/// <returns>
		/// The item from XML.
		/// </returns>
		/// <param name='xmlString'>
		/// xml string data.
		/// </param>
		public TreeItem getItemFromXML(string xmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] byteArray = encoding.GetBytes(xmlString);      
			System.IO.MemoryStream stream = new System.IO.MemoryStream(byteArray);          
			XmlTextReader reader = new XmlTextReader(stream);  
			// With no resolver, the reader does not fetch external DTDs or entities.
			reader.XmlResolver = null;
			return getXMLStreamAsTreeItem(reader); 
		}
		/// <summary>
		/// Adds the xml data from a string.
		/// </summary>
		/// <param name='xmlString'>
		/// xml string.
		/// </param>
		public void addXMLFromString(string xmlString)
		{
			TreeItem newData = getItemFromXML(xmlString);
			// The "overlay" child is taken before the merge and applied afterwards, against the
			// tree that now includes this data.
			TreeItem overlay = newData.getItem("overlay");
			FacadeManager.Instance.addItem(newData,true);
			
			if(overlay != null)
				overlayTreeItem(overlay);
		}
		/// <summary>
		/// Saves a treeitem as XML.
		/// </summary>
		/// <param name='item'>
		/// saved items.
		/// </param>
		/// <param name='type'>
		/// type assigned.
		/// </param>
		/// <param name='xmlName'>
		/// xml name.
		/// </param>
		/// <param name='overlayPath'>
		/// overlay path.
		/// </param>
		public void saveTreeItemAsXML(TreeItem item, XmlOverlayType type, string xmlName,string overlayPath)
		{
			if(item == null || String.IsNullOrEmpty(xmlName))
			{
				Debug.LogError("Incorrect parameter(s) passed to 'saveTreeItemAsXML'");
			}
			switch(xmlName)
			{
			// Stored as one XML string in PlayerPrefs under the "saveData" key; API saves do
			// nothing.
			case PLAYER_PREFS:
				XmlDocument xmlDocPrefFile = item.createSaveXML(PLAYER_PREFS_XML_ID);
				PlayerPrefs.SetString(PLAYER_PREFS_XML_ID, stringFromXML(xmlDocPrefFile));
				break;
			case API:
				break;
			default:
				bool doneWrite = false;
				TextAsset[]  xmls = FacadeManager.kickStart.xmls;
				foreach (TextAsset xml in xmls)
				{
					// Only names that match a bundled kickstart asset are written, to the file
					// path held in config.fileLocation.<name>, which must exist.
					if(xmlName == xml.name)
					{
						Debug.Log("Saving "+xmlName);
						string path = FacadeManager.Instance.getItem("config.fileLocation."+xmlName).Value.String;
						XmlDocument xmlDoc = item.createSaveXML(xmlName);
						Debug.Log(xmlDoc.OuterXml);
						
						xmlDoc.Save(path);
						
						doneWrite = true;
						break;
					}
				}
				
				if(!doneWrite)
				{
					Debug.LogWarning("Xml '"+xmlName+"' not found in Kickstart xmls, so not written TreeItem '"+item.getId()+"'");
				}
				break;
			}
		}

		public static string stringFromXML(XmlDocument xmlDoc)
		{
			System.IO.StringWriter stringWriter = new System.IO.StringWriter();
			XmlTextWriter textWriter = new XmlTextWriter(stringWriter);
			xmlDoc.WriteTo(textWriter);
			return stringWriter.ToString();
		}


		public void overlayTreeItem(TreeItem overlay)
		{
			// Both "overlayType" and "path" children are required; an empty path targets the
			// FacadeManager root.
			string overlayType = overlay.getItem("overlayType").Value.String;
			string overlayPath = overlay.getItem("path").Value.String;
			TreeItem targetItem = overlayPath.Length==0?FacadeManager.Instance:FacadeManager.Instance.getItem(overlayPath);

			if(targetItem == null)
			{
				Debug.LogError("Cannot find source path for overlay '"+overlayPath+"'");
				return;
			}
			// The siblings of the overlay element are applied, not the overlay itself. "override"
			// goes through overlayItem, "add" through addItem, and "merge" through addItem with
			// true; any other type changes nothing.
			TreeItem newItem = overlay.parent;
			
			if(overlayType == "override")
			{
				foreach (TreeItem child in newItem.items)
				{
					if(!child.IdEquals("overlay"))
					{
						targetItem.overlayItem(child);
						Debug.Log("Item ["+child.getId ()+"] was used as override on ["+targetItem.getId ()+"]");
					}
				}
			}
			else if (overlayType == "add")
			{
				foreach (TreeItem child in newItem.items)
				{
					if(!child.IdEquals("overlay"))
						
						targetItem.addItem(child);
				}
			}
			else if (overlayType == "merge")
			{
				foreach (TreeItem child in newItem.items)
				{
					if(!child.IdEquals("overlay"))
						targetItem.addItem(child,true);
				}
			}
		}
		
		public TreeItem getDataFromXMLAsTreeItem(string xmlPath)
		{
			Debug.Log("XML Loading: [" + xmlPath + "]");
			// A null or empty path gives an item named "blank" instead of opening a reader.
			if(xmlPath == null || xmlPath.Length==0)
			{
				return TreeItem.createTreeItem("blank");
			}
			using(XmlTextReader reader = new XmlTextReader(xmlPath))
			{
				return getXMLStreamAsTreeItem(reader);
			}
		}
		/// <summary>
		/// Converts XML stream into a TreeItem
		/// </summary>
		/// <returns>
		/// The TreeItem.
		/// </returns>
		/// <param name='reader'>
		/// XML text reader.
		/// </param>
		public TreeItem getXMLStreamAsTreeItem(XmlTextReader reader)
		{
			if(reader == null)
			{
				return TreeItem.createTreeItem("blank");
			}
			TreeItem top = null;
			bool isEmptyElement = false;
			TreeItem parentItem = null;
			TreeItem lastParent = null;
			
			while (reader.Read()) 
			{
				
				switch (reader.NodeType)
				{

				case XmlNodeType.Element: // The node is an element.
					
					lastParent = parentItem;
					
					//Make new item
					if(top==null)
					{
						top = TreeItem.createTreeItem(reader.Name);
						parentItem = top;
					}
					else
					{
						parentItem = lastParent.getItem(reader.Name,TreeItem.CreationMode.Create,false);
					}
					// Read before the attribute loop, because once the reader moves onto an
					// attribute, IsEmptyElement no longer describes the element.
					isEmptyElement = !reader.IsStartElement() || reader.IsEmptyElement;
					while (reader.MoveToNextAttribute()) // Read the attributes.
					{
						switch(reader.Name)
						{
						case "value":
							parentItem.Value.String = replaceSpecialCharachtersInString(reader.Value);
							parentItem.Value.isDirty = false;
							break;
						case "type":
							TreeItem typeChangeItem = parentItem;
							// 'type' replaces the item with a new one of that type. Only saveRule,
							// doBubbleSort and the Value fields are copied, so an 'update' value
							// or attribute children set before 'type' stay on the discarded item.
							if(lastParent == null)
							{
								top = parentItem = TreeItem.createTreeItem(typeChangeItem.getId(),reader.Value);
							}
							else
							{
								lastParent.removeItem(typeChangeItem);
								parentItem = lastParent.getItem(typeChangeItem.getId(),TreeItem.CreationMode.Create,false,reader.Value);
							}
							parentItem.saveRule = typeChangeItem.saveRule;
							parentItem.doBubbleSort = typeChangeItem.doBubbleSort;
							parentItem.Value.copyFieldsFrom(typeChangeItem.Value);
							break;
						case "update":
							parentItem.updateMethodName = reader.Value;
							break;
						case "save":
							// Only the first character is kept, e.g. save="n" stores 'n'.
							parentItem.saveRule = reader.Value[0];
							break;
						case "doBubbleSort":
							parentItem.doBubbleSort = Boolean.Parse(reader.Value);
							break;
						default:
							// Any other attribute becomes a child item flagged as an attribute.
							TreeItem attributeItem = parentItem.getItem(reader.Name,TreeItem.CreationMode.Create,false);
							attributeItem.isAttribute = true;
							attributeItem.Value.String = replaceSpecialCharachtersInString(reader.Value);
							attributeItem.Value.isDirty = false;
							break;
						}
					}
					
					// A self-closing element gets no EndElement node, so the climb back to its
					// parent happens here.
					if(isEmptyElement)
					{
						parentItem = parentItem.parent;
						lastParent = parentItem==null?null:parentItem.parent;
					}
					break;
				case XmlNodeType.EndElement:
					
					parentItem = parentItem.parent;
					lastParent = parentItem==null?null:parentItem.parent;
					
					break;
				case XmlNodeType.Attribute:
					
					break;
					
				case XmlNodeType.Text:
					break;
				default:
					
					break;
				}
				
				
				
			}

			return top;
		}

		private string replaceSpecialCharachtersInString(string baseString)
		{
			if(baseString.IndexOf('[') == -1)
			{
				return baseString;
			}
			int start=-1;
			int end = -1;
			do
			{
				// Each token runs from a '[' to the next ']'. Example: with "lang" holding "en",
				// "[APPPATH]/[lang].xml" becomes dataPath + "/en.xml". Replace swaps every copy of
				// a token, and continue jumps straight to the loop test.
				start = baseString.IndexOf('[',start+1);
				end = baseString.IndexOf(']',start);
				if(end == -1)
				{
					break;
				}
				
				string keywordWrapped = baseString.Substring(start,end-start+1);
				switch(keywordWrapped)
				{
				case "[ROOTPATH]":
					baseString = baseString.Replace(keywordWrapped,FULL_DATA_PATH.Replace("%20"," "));
					continue;
				case "[APPPATH]":
					baseString = baseString.Replace(keywordWrapped,APP_DATA_PATH);
					continue;
				}	
				string searchString = keywordWrapped.Substring(1,keywordWrapped.Length-2);
				TreeItem searchItem =  FacadeManager.Instance.getItem(searchString);
				// An unknown token is logged and left in place.
				if(searchItem != null)
				{
					string replaceString = searchItem.Value.String;
					baseString = baseString.Replace(keywordWrapped,replaceString);
				}
				else { UnityEngine.Debug.Log("NOT FOUND: " + searchString);
				}
			}while(baseString.IndexOf('[',start+1) != -1);
			
			return baseString;
		}
		
		/// <summary>
		/// Returns the item at path, creating it only when it is absent.
		/// </summary>
		private TreeItem setTreeItemOnlyIfItDoesntAlreadyExist(TreeItem tree, string path)
		{
			TreeItem existingItem = tree.getItem(path);
			if(existingItem == null)
			{
				return tree.getItem(path,TreeItem.CreationMode.Create,false);
			}
			return existingItem;
		}
	}
}
