/*
 * Declares an empty EncryptData class in the Wizard namespace.
 */
namespace Wizard
{
	using UnityEngine;
	using System.Security.Cryptography;
	
	public class EncryptData
	{
	}
}
