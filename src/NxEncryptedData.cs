/*
 * Abstract Unity component with an empty public constructor and no other members.
 */
using System.Security.Cryptography;
using UnityEngine;

public abstract class NxEncryptedData : MonoBehaviour {
	public NxEncryptedData () {
	}
}
