/*
 * Holds the menu song MusicManager plays when there is no LevelManager.
 */
using UnityEngine;

public class MenuSong : SingletonScript<MenuSong> 
{
	public AudioClip menuSong;
}
