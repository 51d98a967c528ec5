/*
 * Sets up a rookie-guide dialog. It aims and animates its pointer arrow, places and fills its
 * text, and sizes the two background sprites around that text. It can also load and pose an NPC
 * model shown beside the dialog. SetContextDetial looks the text up and hands it to
 * SetDialogContext, so the background layout is redone on every text change. CreateUIModel is a
 * coroutine that builds the model only while the controller has no Animator, and PlayModleMotion
 * expects ModelController to be assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Txt=Settings.Text;

public class MRookieGuideDialog : MonoBehaviour
{
	public ERGuideKind	DialogKind;
	
	public  UISprite		ArrowSprite;
	private TweenPosition	ArrowTween;
	public GameObject		ContentObj;
	public UILabel			Context;
	public UISprite			BG_1;
	public UISprite			BG_2;
	public ModelController ModelController;

	public void SetArrowDetial(RGArrowInfo iInof)
	{
		//-- Rotation 
		if(ArrowSprite!=null)
		{
			ArrowSprite.transform.localRotation	=	Quaternion.Euler(new Vector3(0,0,iInof.Rotation));
			// The tween component is fetched from the arrow sprite once and cached for later
			// calls.
			if(ArrowTween==null)
				ArrowTween						=	ArrowSprite.GetComponent<TweenPosition>();
		}
		//-- Tween to 
		if(ArrowTween!=null)
		{
			ArrowTween.from						=	new Vector3(iInof.FromPosX,iInof.FromPosY);
			ArrowTween.to						=	new Vector3(iInof.ToPosX,iInof.ToPosY);
			// Duration is stored in tenths of a second, so 15 gives 1.5 seconds; zero falls back
			// to one second instead of a zero-length tween.
			ArrowTween.duration					=	iInof.Duration==0?1:iInof.Duration/10f;
			// Restarting makes the new from/to path play from its start rather than continuing
			// from wherever the previous tween had reached.
			ArrowTween.ResetToBeginning();
		}
	}
	
	public void SetContextDetial(RGContextInfo iInfo)
	{
		if(ContentObj!=null)
		{
			//--------[ 會顯示再螢幕下不見 ]-------
			ContentObj.transform.localPosition	=	new Vector3	(iInfo.ContentPosX,iInfo.ContentPosY);
		}
		if(Context!=null)
		{
			SetDialogContext(Txt.Get(iInfo.ContextID));
		}
	}
	
	public void SetDialogContext(string iContext)
	{
		Context.text				=	iContext;
		// Only these three kinds resize their backgrounds; any other kind just receives the text.
		if(DialogKind == ERGuideKind.ArrowDialog || DialogKind == ERGuideKind.LGirlDialog	|| DialogKind == ERGuideKind.MGirlDialog)
		{
			int size = 50;
			int pos1 = (DialogKind == ERGuideKind.LGirlDialog) ? -30 : -240;
			int size2 = 80;
			int pos2 = (DialogKind == ERGuideKind.LGirlDialog) ? -20 : -230;
			int star = 30;
			BG_1.height					=	Context.height + size;
			BG_2.height					=	Context.height + size;
			// Example with a label height of 100: both backgrounds become 150. For LGirlDialog the
			// offset is 75, the label y is -20+100-30-75 = -25 and the background y is
			// (150-80)/2-30-75 = -70. For the other two kinds the offset is 0, the label y is -160
			// and the background y is -205.
			int height = (DialogKind == ERGuideKind.LGirlDialog) ? BG_1.height / 2 : 0;
			Context.gameObject.transform.localPosition	=	new Vector3(Context.gameObject.transform.localPosition.x,pos2 + Context.height - star - height);
			BG_1.gameObject.transform.localPosition		=	new Vector3(BG_1.gameObject.transform.localPosition.x,	(BG_1.height - size2) / 2+ pos1 - height);
			BG_2.gameObject.transform.localPosition		=	new Vector3(BG_2.gameObject.transform.localPosition.x,(BG_1.height - size2) / 2+ pos1 - height);
		}
	}
	
	public IEnumerator CreateUIModel()
	{
		if(ModelController!=null&&ModelController.Animator==null)
		{
			// The NPC appearance ID depends only on whether this is the LGirlDialog kind.
			Appearance _Appearance 		= new Appearance(0,EModelKind.Npc,(ushort)((DialogKind == ERGuideKind.LGirlDialog) ? 5032 : 5033));
			yield return CoroutineMgr.StartCoroutineEx(ModelController.UpdateBody(ModelController.gameObject.transform,_Appearance,EModelUseKind.User2D,EModelMotionKind.Idle,1)).coroutine;
		}
	}
	
	public void PlayModleMotion(byte iMotionID)
	{
		ModelController.SetModelMotion(EModelMotionKind.RookieGuide,iMotionID);
	}
}
