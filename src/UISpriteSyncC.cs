/*
 * Copies one colour onto every UISprite under this object, including inactive children and its own
 * sprite. With IsInit set, Start applies the object's own sprite colour to all of them.
 */
using UnityEngine;

public class UISpriteSyncC : MonoBehaviour
{
    private UISprite m_Sprite;
    private UISprite[] m_SpriteAy;
    public bool IsInit;

    void Start()
    {
        m_Sprite = gameObject.GetComponent<UISprite>();
        if (m_Sprite == null)
        {
            D.Log(string.Format("[{0}] Obj:{1}, 請確認掛載物件是否有 UISprite", typeof(UISpriteSyncC).ToString(), gameObject.name));
            return;
        }

        m_SpriteAy = gameObject.GetComponentsInChildren<UISprite>(true);
        if (IsInit)
        {
            SetColor(m_Sprite.color);
        }
    }

    /// <summary>
    /// The default argument is transparent black, with all four components zero.
    /// </summary>
    public void SetColor(Color iColor = new Color())
    {
        if (m_Sprite == null)
        {
            return;
        }

        for (int i = 0; i < m_SpriteAy.Length; i++)
        {
            m_SpriteAy[i].color = iColor;
        }
    }
}
