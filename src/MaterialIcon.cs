/*
 * Empty MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialIcon: MonoBehaviour
{
	#region Unity

	public MaterialIcon ()
	{
	}

	#endregion

	#region UnityEngine

	void Start ()
	{
	}

	void Update ()
	{
	}

	#endregion
}
