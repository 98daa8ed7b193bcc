/*
 * Serializable data for one photo entry: a name, an availability flag and several textures.
 */
using UnityEngine;

[System.Serializable]
public class Photo
{
    public string Name;
    public bool available;
    public Texture2D photo;
    public Texture2D photo1;
    public Texture2D photo2;
    public Texture2D photo3;
    public Texture2D photo4;
    public Texture2D trace;

}
