/*
 * Unity asset bundling one shader with the textures to use.
 */
using UnityEngine;

public class CompleteOverlay : ScriptableObject
{
    public Shader shader;

    public Texture[] usetexture;
}
