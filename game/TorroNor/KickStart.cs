using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

namespace TorroNor
{
	/// <summary>
	/// Boots the application. It loads each URL listed under initBundles in list order and files
	/// their assets. Then it runs applicationInit, initialises the facades and dispatches
	/// bootCompleteEvent. Subclasses supply applicationInit.
	/// </summary>
	public abstract class KickStart : MonoBehaviour {

		public string initBundles = "config.initBundles";
		public string assetRootPath = "prototypes.additionalAssets";
		public string bootCompleteEvent = "Boot.bootComplete";

		private bool initialised = false;

		private string urlToLoad = "";
		private LinkedList<string> initBundleList;
		private LinkedListNode<string> currentInitBundle;
		protected FacadeManager facadeManager;

		private int currentBundleIndex = 0;

		public TextAsset[] xmls;
		public AudioClip[] allAudio;
		public Object[] additionalAssetsToParse;

		private WWW currentDownload;

		public abstract void applicationInit();

		private void Start ()
		{
			// Kept across scene loads so Update, OnGUI and OnLevelWasLoaded keep reaching the
			// facade manager.
			DontDestroyOnLoad(this);
			Debug.Log ("KickStart: Initialising Facade Manager");
			facadeManager = FacadeManager.Instance;
			facadeManager.setup (this);
		}
		
		public void StartTwo ()
		{
			Debug.Log ("KickStart: Loading Prerequisites");
			LoadPrequisites();			
		}

		public void PostInit ()
		{
			if (initialised)
			{
				//we already called post init, so do not do it again
				//needed because during parse phase can have additional calls to postinit from preloading, background loading, custom xml loading and downloads from resources
				return;
			}

			//if we have any more assetBundles to load then load them
			if (currentInitBundle != null) 
			{
				// Moves on to the next URL. currentBundleIndex counts finished bundles for
				// getProgress. When no bundle list was built, currentInitBundle is null and boot
				// completes at once.
				currentInitBundle = currentInitBundle.Next;
				currentBundleIndex++;
			}
						
			// The order is fixed: imported assets are filed before applicationInit, then facades
			// are initialised, then the boot event is sent. initialised is set last, so Update and
			// OnGUI stay idle until then.
			if (currentInitBundle == null)
			{
				ParseAdditionalAssets();

				Debug.Log ("KickStart: Application Init");
				applicationInit ();

				facadeManager.init ();

				//signal to rest of application that have finished Initialising
				Debug.Log ("KickStart: Boot Complete");
				facadeManager.dispatchEvent(bootCompleteEvent);
				Debug.Log ("KickStart: Done");
				initialised = true;
			}
			else
			{
				// Bundles load one at a time, each only after the previous one has been handled,
				// so list order is load order.
				Load (currentInitBundle.Value);
			}
		}
		
		//next stage of loading assetBundles, order is important
		void LoadPrequisites ()
		{
			//if no asset bundles to load assume we have them already or none needed
			if (initBundles == null || initBundles == "")
			{
				Debug.Log ("Load Prequisites: no init bundle specified");
				PostInit ();
				return;
			}

			TreeItem initBundlesPrequisites = facadeManager.getItem(initBundles);
			//if no specific assetBundles to load then assume we have them already or none needed
			if (initBundlesPrequisites == null || initBundlesPrequisites.numItems == 0)
			{
				Debug.LogWarning ("Initialisation bundles were specified '" + initBundles + "' but do not exist, booting anyway");
				PostInit ();
				return;
			}

			Debug.Log ("Load Prequisites: Loading Bundles");

			TreeItem additionalAssetsTreeItem = facadeManager.getItem (assetRootPath, TreeItem.CreationMode.CreateIfNotExist);
			additionalAssetsTreeItem.saveRule = 'H'; //MultiLayered Hide represents all these assetBundles are additional and don't need to be saved to config

			initBundleList = new LinkedList<string>();
			// Each child's value is one bundle URL. numItems > 0 above guarantees First below is
			// not null.
			foreach (TreeItem initBundlesLink in initBundlesPrequisites.items)
			{
				//convert to list as easier to add things to
				initBundleList.AddLast(initBundlesLink.Value.String);
			}
			
			currentInitBundle = initBundleList.First;
			
			Load (currentInitBundle.Value);
		}
		
		void ParseAdditionalAssets ()
		{
			Debug.Log ("Parsing Additional Assets");

			//parse any other assets inported into unity project - note not AssetBundles, just general assets
			foreach (Object additionalAsset in additionalAssetsToParse)
			{
				// A null tree item means these assets never go under the animation path.
				StoreAdditionalAsset(additionalAsset, additionalAsset.name, null);
			}
		}
		
		protected void ParseAudioAssets ()
		{
			Debug.Log ("Parsing Audio Assets");
			Facades<AudioFacade>.Instance.addAudio(allAudio);
		}

		public void Load(string url)
		{
			this.urlToLoad = url;
			Debug.Log ("Loading Bundles From " + url);
			// urlToLoad is a single field read by the coroutine and by StoreAdditionalAsset, so
			// only one load should run at a time.
			StartCoroutine("LoadFromURL");
		}

		IEnumerator LoadFromURL()
		{
			currentDownload = new WWW(urlToLoad);
			currentDownload.threadPriority = ThreadPriority.Low;
			yield return currentDownload;

			if (currentDownload.isDone)
			{
				string error = null;
				AssetBundle assetBundle = currentDownload.assetBundle;
				if(assetBundle == null)
				{
					error = "Could not download assetbundle";
					Debug.LogWarning(error);
				}
				else
				{
					//asynchronously retrieve the full list of assets in this bundle parsed from metadata.xml
					AssetBundleRequest request = assetBundle.LoadAsync("metadata", typeof(TextAsset));
					yield return request;
					
					if (request.asset == null)
					{
						error = "Could not find metadata.xml";
						Debug.LogWarning(error);
					}
					else
					{
						TextAsset metadataXML = (TextAsset) request.asset;
						// Each metadata child's id is the asset type and its value is the asset
						// name inside the bundle.
						TreeItem metadata = facadeManager.XMLData.getItemFromXML(metadataXML.text);
									
						foreach (TreeItem asset in metadata.items)
						{
							string assetName = asset.Value.String;
							string assetType = asset.getId();

							request = assetBundle.LoadAsync(assetName, typeof(Object));
							yield return request;

							if(request.asset == null)
							{
								error = "Aborted bundle load due to missing asset: " + assetName;
								Debug.LogWarning(error);
								// A missing asset stops the rest of this bundle. Assets already
								// filed stay in the tree and the error is reported.
								break;
							}

							if(assetType == "xml")
							{
								//parse additional XMLData directly here into facade
								TextAsset resultXML = (TextAsset)request.asset;
								// XML assets are merged into the settings tree, not stored as
								// objects.
								facadeManager.XMLData.addXMLFromString(resultXML.text);
							}
							else
							{
								StoreAdditionalAsset(request.asset, assetName, asset);
							}
						}
					}
				}

				// Called on success and failure alike. A null error means the bundle loaded fully.
				facadeManager.onBundleWasLoaded(urlToLoad, error);
			}
			yield return null;
		}
		
		/// <summary>
		/// Overall boot progress. With 4 bundles, 2 finished and the current one at 0.5, this gives
		/// (2 + 0.5) / 4 = 0.625. After boot it is the last download's progress alone.
		/// </summary>
		public float getProgress ()
		{
			if (currentDownload == null || initBundleList == null || initBundleList.Count == 0)
			{
				return 0;
			}
			else if (initialised)
			{
				return currentDownload.progress;
			}
			else
			{
				return (currentBundleIndex + currentDownload.progress) / initBundleList.Count;
			}
		}
		
		private void StoreAdditionalAsset(Object assetObject, string assetName, TreeItem asset)
		{
			//if extensions get passed as part of name then off them otherwise will end up /empty_DYNAMIC.png
			assetName = assetName.Replace("_DYNAMIC", "").Replace("_PREFAB", "");

			System.Type assetType = assetObject.GetType();

			// lookUp.<name> records where an asset was first filed. Later assets with the same
			// name, even from another bundle, are stored at that same path.
			string linkPath = "lookUp." + assetName;
			TreeItem linkItem = facadeManager.getItem (linkPath);
			//no links so this is the first time we have stored this asset from an AssetBundle
			TreeItem resaveTreeItem = null;
			if (linkItem == null)
			{
				//create new path and store object
				string archivePath = GetAdditionalAssetPath(asset != null && asset.IdEquals("animation"), urlToLoad, assetName);
				linkItem = facadeManager.getItem(linkPath, TreeItem.CreationMode.Create);
				linkItem.Value.String = archivePath;
				// Marked clean so that creating the link is not flagged as a change.
				linkItem.Value.isDirty = false;
				resaveTreeItem = facadeManager.getItem(archivePath, TreeItem.CreationMode.CreateIfNotExist);
			}
			else
			{
				//resave to the current location
				resaveTreeItem = facadeManager.getItem(linkItem.Value.String);
			}
			
			if (resaveTreeItem == null)
			{
				Debug.LogWarning("Asset '" + assetName + "': unable to save to prototypes");
				return;
			}
			else
			{
				// SetValue<T> is invoked with the asset's runtime type rather than Object, so the
				// value is stored under its concrete type.
				System.Reflection.MethodInfo setValueMethod = typeof(Value).GetMethod("SetValue").MakeGenericMethod(new System.Type[] {assetType} );
				setValueMethod.Invoke(resaveTreeItem.Value, new object[] {assetObject} );
			}
		}		
		
		/// <summary>
		/// With assetRootPath "prototypes.additionalAssets", URL ".../hero.unity3d" and name "run",
		/// an animation gives "prototypes.additionalAssets.animation.hero.run". Otherwise the
		/// result is "prototypes.additionalAssets.run". For animations the URL must contain a '.',
		/// or Remove throws.
		/// </summary>
		private string GetAdditionalAssetPath(bool isAnimation, string url, string assetName)
		{
			StringBuilder archivedPath = new StringBuilder();
			archivedPath.Append(assetRootPath);
			archivedPath.Append(".");
			if (isAnimation)
			{
				//this is an animation so save animations/prefix - prefix is last section of url after / and before .
				string prefix = urlToLoad.Remove(urlToLoad.LastIndexOf('.'));
				prefix = prefix.Remove(0, prefix.LastIndexOf('/') + 1);
				archivedPath.Append("animation");
				archivedPath.Append(".");
				archivedPath.Append(prefix);
				archivedPath.Append(".");
			}
			archivedPath.Append(assetName);
			return archivedPath.ToString();
		}

		
		/// <summary>
		/// Debug dump. An unknown path dumps the whole manager tree.
		/// </summary>
		private void traceSaveXMLFromPath (string path)
		{
			TreeItem item = facadeManager.getItem (path);
			XmlDocument doc = item == null
					? facadeManager.createSaveXML("Save")
					: item.createSaveXML("Save");
			StringWriter sw = new StringWriter();
			XmlTextWriter xw = new XmlTextWriter(sw);
			doc.WriteTo(xw);
			Debug.Log("Trace: " + sw.ToString());
		}

		void OnLevelWasLoaded(int level)
		{
			FacadeManager.Instance.onLevelWasLoaded(level);
		}

		public Object createObject(Object obj)
		{
			return UnityEngine.Object.Instantiate(obj);
		}

		void OnApplicationQuit()
		{
			FacadeManager.Instance.quit ();
		}

		void Update()
		{
			if (!initialised)
			{
				return;
			}

			facadeManager.Update ();
			Controls.Instance.update ();
		}

		void OnGUI()
		{
			if (!initialised)
			{
				return;
			}		
			facadeManager.OnGUI ();
		}
	}
}
