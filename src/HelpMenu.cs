/*
 * Empty Unity component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class HelpMenu : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
