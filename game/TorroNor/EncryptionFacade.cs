/*
 * Declares a TreeItem subclass that adds no members or behaviour of its own.
 */
using UnityEngine;
using System.Security.Cryptography;


namespace TorroNor
{
	public class EncryptionFacade :TreeItem
	{
	}

}
