/*
 * Fills one title row. Per activity type, it shows either the condition label with the first
 * condition parameter or the MSteel cube set to that value. It then sets the background sprite and
 * title text, and colors the row bright when the title is earned and faded otherwise.
 */
using UnityEngine;

public class MTitleManager : MonoBehaviour 
{

    public UIItemFrame m_ItemFrame;
    public UILabel m_LebelTitle;
    public UILabel m_LabelCondition;
    public UISprite m_TitleBG;

    public MSteel m_Cube;




    /// <summary>
    /// Starts by hiding the cube, item frame and condition label, so only the branch taken shows
    /// anything, and the item frame stays hidden. Steel uses the cube; every other type uses the
    /// label.
    /// </summary>
    public void Init (EActivityType iType,AchievementData2 iData,bool iIsGetTitle) 
    {
        m_Cube.gameObject.SetActive(false);
        m_ItemFrame.gameObject.SetActive(false);
        m_LabelCondition.gameObject.SetActive(false);
        switch (iType)
        {
            case EActivityType.PinJiu:
                m_LabelCondition.gameObject.SetActive(true);
                m_LabelCondition.text = ((int)iData.ConditionParamete[0]).ToString();

                break;

            case EActivityType.Steel:
                m_Cube.gameObject.SetActive(true);
                m_Cube.SetNum((byte)iData.ConditionParamete[0]);
                break;

           
            default:
                m_LabelCondition.gameObject.SetActive(true);
                m_LabelCondition.text = ((int)iData.ConditionParamete[0]).ToString();
                break;
        }





        m_TitleBG.spriteName = iData.PicStr;
        m_LebelTitle.text = Text.Get(iData.PicId);
        // The label's gradient and outline come from UIScores_Activities only when the label is
        // shown.
        if (m_LabelCondition.gameObject.activeSelf)
        {
            m_LabelCondition.gradientTop = UIScores_Activities.LabelColor[0];
            m_LabelCondition.gradientBottom = UIScores_Activities.LabelColor[1];
            m_LabelCondition.effectColor = UIScores_Activities.LabelColor[2];
        }





        if (iIsGetTitle)
        {
            
            m_LebelTitle.color = iData.GetColor();
            m_TitleBG.color = new Color32(255, 255, 255, 255);
            m_LebelTitle.effectColor = Consts.Achievement[0];
        }
        else
        {
            // Alpha 150 of 255 fades the background of a title not yet earned.
            m_TitleBG.color = new Color32(255, 255, 255, 150);
            m_LebelTitle.color = Consts.Unity_Color_Black;
            m_LebelTitle.effectColor = UIScores_Activities.EffectColor;
        }

	}
}
