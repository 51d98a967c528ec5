/*
 * Groups one sprite and two labels, assigned in the inspector, with no behavior of its own.
 */
using UnityEngine;

public class MMysteryScrollCollect : MonoBehaviour
{

    public UISprite m_Sprite_Collect;
    public UILabel m_Label_Collect;
    public UILabel m_Label_Effect;
}
