/*
 * Groups the scene containers for a level's backdrop, zoom, images, hidden pieces and objects to
 * find.
 */
using UnityEngine;

public class LevelRefs : MonoBehaviour
{
	public GameObject ALBG; // LocImg Background
	public GameObject ALD; // Zoom
	public GameObject ALI; // LocImg
	public GameObject APCHS; // PieceHidden
	public GameObject AIOTFS; // IOToFind
}
