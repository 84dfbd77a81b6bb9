/*
 * A MonoBehaviour base that links a Unity object to its TreeItem and has an overridable event
 * hook. It also has two static helpers: a recursive search of child objects by name, and a lookup
 * of registered GameItems through GameSceneFacade.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TorroNor
{
    public class GameItem : MonoBehaviour
    {
        public TreeItem treeItemReference;

        public virtual void init(TreeItem treeItemReference)
        {
            this.treeItemReference = treeItemReference;
        }

        public virtual void receiveEvent(TreeItem eventTreeItem)
        {

        }
        
        // utility function for finding objects in a parent
        public static List<GameObject> findAllChildrenWhosNameIncludes(GameObject parentToSearch, string stringToSearch)
        {
            // Depth-first: each child is tested and then followed by its own matching descendants.
            // The parent itself is never tested. Matching is a case-sensitive substring test.
            List<GameObject> ret = new List<GameObject>();

            for (int i = 0; i < parentToSearch.transform.childCount; i++)
            {
                GameObject childObject = parentToSearch.transform.GetChild(i).gameObject;

                if (childObject.name.IndexOf(stringToSearch) != -1)
                {
                    ret.Add(childObject);
                }

                List<GameObject> children = findAllChildrenWhosNameIncludes(childObject, stringToSearch);
                if (children.Count != 0)
                {
                    ret.AddRange(children);
                }
            }

            return ret;
        }

        // utility function for getting GameItems out of the list
        public static GameItem RetrieveInstance(string name)
        {
            GameItemReference gameItemReference = Facades<GameSceneFacade>.Instance.getGameItemReference(name);
            if (gameItemReference == null)
            {
                // A missing reference logs an error, while a reference whose GameItem is null only
                // warns; null is returned in both cases.
                Debug.LogError("Could not find " + name);
                return null;
            }

            if (gameItemReference.Value.GameItem == null)
            {
                UnityEngine.Debug.LogWarning("Game Item Reference " + name + " is a null reference");
            }

            return gameItemReference.Value.GameItem;
        }
    }
    
}
