/*
 * Plain data holder for a level's lock or medal state, one of the constants below, and its
 * texture.
 */
using UnityEngine;

public class Level {

	public const int LOCKED = -1;
	public const int UNLOCKED = 0;
	public const int BROWNZE = 1;
	public const int SILVER = 2;
    public const int GOLD = 3;

	public int state;

	public Texture texture;
}
