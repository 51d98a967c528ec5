/*
 * Keeps a fixed pool of MAX_WIDTH × MAX_HEIGH clones of a template inside an NGUI UIScrollView and
 * reuses them, so a long data list scrolls with only a few objects. Init clones and lays out the
 * pool, then sets the index rings and the world-space TOP and BOTTOM thresholds. Each frame,
 * Update tests one leading line and one sensor line against those thresholds. When one passes,
 * Update moves that whole line to the other end of the pool and asks the onSetData callback to
 * bind the data index that slot now shows. CURINDEX, the m_TopObj/m_BottomObj/m_BottomSenser rings
 * and MAX_DATA_COUNT are shared by Update and by the reset, jump and reward-effect methods; Update
 * and the reset methods return at once until Init has found the scroll view. The reward effect
 * coroutines reveal the pool one item at a time with HOTween tweens and NGUI SpringPanel scrolls.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
public class UIScrollViewEx : MonoBehaviour
{
	/// <summary>
	/// Called with the data item index to show and the index in m_List of the pooled object that
	/// must display it; every rebind in this class goes through this callback.
	/// </summary>
	public delegate void onSetData(int iDataIndex, int iObjIndex);
	public delegate void onSetPostion(List<GameObject> iList);
	public enum eScrollType
	{
		Forward = 0,
		Backward = 1,
		Max = 2,
	}
	
	private const ushort RewardBar_SlideInSound = (ushort)30054;
	/// <summary>
	/// The pool of MAX_WIDTH*MAX_HEIGH clones made by Init; each clone is named after its index
	/// here, and the ring arrays below store indices into this list.
	/// </summary>
	private List<GameObject> m_List = new List<GameObject>(); 
	private onSetData OnSetData;
	/// <summary>
	/// Forward lays lines out toward negative y (vertical) or positive x (horizontal) from the
	/// origin; Backward lays them out the opposite way.
	/// </summary>
	private eScrollType m_Type;
	/// <summary>
	/// The data count after the m_Max_Data_Count setter has rounded it up to whole lines, so
	/// dividing it by the line size gives an exact line count.
	/// </summary>
	private int MAX_DATA_COUNT;
	/// <summary>
	/// Columns in the pool; in a vertical list this is also the number of items per row that are
	/// recycled together.
	/// </summary>
	private int MAX_WIDTH ;
	/// <summary>
	/// Rows in the pool; in a horizontal list this is also the number of items per column that are
	/// recycled together.
	/// </summary>
	private int MAX_HEIGH ;
	private float CELL_WIDTH;
	private float CELL_HEIGHT;
	/// <summary>
	/// World-space thresholds on the scroll axis (y when vertical, x when horizontal); Init
	/// overwrites them, and Update compares pool objects' world positions against them.
	/// </summary>
	public float TOP = 0;
	public float BOTTOM = 0;
	/// <summary>
	/// Local position of slot 0, kept so that the resets and jumps can rebuild the layout.
	/// </summary>
	private Vector3 mOriPos;
	/// <summary>
	/// The data line (row when vertical, column when horizontal) held by the leading pool line.
	/// Update keeps it within 0..MAX_DATA_COUNT/line size − pool lines; for example, 20 items with
	/// MAX_WIDTH 2 and MAX_HEIGH 5 gives 0..5.
	/// </summary>
	private int CURINDEX;
	
	private UIScrollView m_UIScrollView = null;
	private UIPanel mUIPanel;
	/// <summary>
	/// One entry per item in a recycled line (MAX_WIDTH when vertical, MAX_HEIGH when horizontal),
	/// each the m_List index of the object in the first line. Update shifts all three arrays by one
	/// line, wrapping modulo MAX_WIDTH*MAX_HEIGH.
	/// </summary>
	private int[] m_TopObj;
	/// <summary>
	/// The line whose crossing of the threshold triggers recycling at the trailing end: the
	/// third-from-last line in Forward mode, and always the same line as m_BottomObj in Backward
	/// mode.
	/// </summary>
	private int[] m_BottomSenser;
	private int[] m_BottomObj;//不可视对象
	public GameObject m_RewardBarSampleObj = null;
	/// <summary>
	/// Seconds the reward effect keeps the panel transparent before the first bar appears.
	/// </summary>
	public float Wait_UIOpenFin_Length = 1f;
	/// <summary>
	/// Duration in seconds of each bar's slide-in tween; ShowRewardBarEaseIn also waits this long
	/// before returning.
	/// </summary>
	public float RewardBar_EaseIn_Length = 0.35f;
	public float ScrollView_Scrolling_Length = 0.35f;
	/// <summary>
	/// Start point of each bar's slide-in: only x is used for vertical lists and only y for
	/// horizontal ones.
	/// </summary>
	public Vector3 RewardBar_StartPos = new Vector3(-850, 0, 0);
	/// <summary>
	/// Strength passed to SpringPanel.Begin for each one-cell scroll of the reward effect.
	/// </summary>
	public float ScrollView_SpringStrength = 10f;
	public EaseType RewardEaseType = EaseType.EaseOutBounce;
	/// <summary>
	/// True from StartShowReward until ShowRewardEffect finishes.
	/// </summary>
	public bool m_IsEffects = false;
	
	public enum EDataGrowthDirectionType
	{
		Top_To_Bottom = (int)0,
		Bottom_To_Top = (int)1,
	}

	/// <summary>
	/// Rounds the count up to whole lines so that Update's line-count bounds divide exactly. For
	/// example, vertical with MAX_WIDTH 3 turns 7 into 7 + 3 − 1 = 9, and horizontal with MAX_HEIGH
	/// 4 turns 10 into 12. Without a scroll view the value is stored as given; for any other
	/// movement type it is left unchanged. The divisor must already be nonzero, or the modulo
	/// throws.
	/// </summary>
	public int m_Max_Data_Count
	{
		get
		{
			return MAX_DATA_COUNT;
		}

		set
		{
			if(ScrollView != null)
			{
				if(ScrollView.movement == UIScrollView.Movement.Vertical)
				{
					if(value % MAX_WIDTH != 0)
					{
						MAX_DATA_COUNT = value + MAX_WIDTH - (value % MAX_WIDTH);
					}
					else
					{
						MAX_DATA_COUNT = value;
					}
				}
				else if(ScrollView.movement == UIScrollView.Movement.Horizontal)
				{
					if(value % MAX_HEIGH != 0)
					{
						MAX_DATA_COUNT = value + MAX_HEIGH - (value % MAX_HEIGH);
					}
					else
					{
						MAX_DATA_COUNT = value;
					}
				}
			}
			else
			{
				MAX_DATA_COUNT = value;
			}
		}
	}
	public UIScrollView ScrollView
	{
		get
		{
			return m_UIScrollView;
		}
	}

	/// <summary>
	/// Toggles the UIScrollView component itself, so it throws before Init has found that
	/// component.
	/// </summary>
	public bool Dragable
	{
		get { return m_UIScrollView.enabled; }
		set { m_UIScrollView.enabled = value; }
	}

	/// <summary>
	/// Returns the live pool list rather than a copy; changing it changes what Update and the
	/// resets index.
	/// </summary>
	public List<GameObject> ObjectList
	{
		get { return m_List; }
	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	private void Update ()
	{
		// In each frame at most one line is recycled at each end. Each move shifts the line by a
		// full pool extent (MAX_HEIGH*CELL_HEIGHT or MAX_WIDTH*CELL_WIDTH), which lands it just
		// past the opposite end, and then OnSetData binds the data line it now shows. Only a null
		// scroll view stops this method, so recycling continues while dragging is disabled,
		// including during the reward effect's springs.
		if (this.m_UIScrollView == null)
		{
			return;
		}

		if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
        {
            if (eScrollType.Forward == m_Type)
            {

                // The content has moved down far enough that the sensor row is below BOTTOM. The
                // last row moves up above the first row and shows data row CURINDEX after the
                // decrement. The ring indices step back one row with wraparound; for example, with
                // W 2 and H 5, m_BottomObj 8 becomes 6, and 0 − 2 wraps to 8.
                if (m_List[this.m_BottomSenser[0]].transform.position.y < this.BOTTOM && this.CURINDEX > 0)
                {
                    this.CURINDEX--;
                    for (int i = 0; i < this.MAX_WIDTH; ++i)
                    {
                        this.m_List[this.m_BottomObj[i]].transform.localPosition += new Vector3(0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);

                        this.m_TopObj[i] = this.m_BottomObj[i];
                        this.m_BottomObj[i] -= this.MAX_WIDTH;
                        if (this.m_BottomObj[i] < 0)
                        {
                            this.m_BottomObj[i] += this.MAX_WIDTH * this.MAX_HEIGH;
                        }

                        this.m_BottomSenser[i] -= this.MAX_WIDTH;
                        if (this.m_BottomSenser[i] < 0)
                        {
                            this.m_BottomSenser[i] += this.MAX_WIDTH * this.MAX_HEIGH;
                        }

                        //重定对象名字
                        this.m_List[this.m_BottomObj[i]].name = this.m_BottomObj[i].ToString();
                        //设定数据
                        this.OnSetData(this.CURINDEX * this.MAX_WIDTH + i, this.m_TopObj[i]);
                    }
                }

                // The first row has risen above TOP and more rows remain, so it drops below the
                // last row and shows data row CURINDEX + MAX_HEIGH − 1. For example, W 2, H 5 and
                // 20 items: the first move sets CURINDEX to 1 and binds items 10 and 11 to objects
                // 0 and 1. When the data has fewer rows than the pool, the bound is negative and
                // this branch never fires.
                if (m_List[this.m_TopObj[0]].transform.position.y > this.TOP && this.CURINDEX < this.MAX_DATA_COUNT / this.MAX_WIDTH - this.MAX_HEIGH)
                {
                    this.CURINDEX++;
                    for (int i = 0; i < MAX_WIDTH; ++i)
                    {
                        this.m_List[this.m_TopObj[i]].transform.localPosition -= new Vector3(0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);

                        this.m_BottomObj[i] = this.m_TopObj[i];
                        this.m_TopObj[i] += this.MAX_WIDTH;
                        if (this.m_TopObj[i] >= this.MAX_WIDTH * this.MAX_HEIGH)
                        {
                            this.m_TopObj[i] -= this.MAX_WIDTH * this.MAX_HEIGH;
                        }

                        this.m_BottomSenser[i] += this.MAX_WIDTH;
                        if (this.m_BottomSenser[i] >= this.MAX_WIDTH * this.MAX_HEIGH)
                        {
                            this.m_BottomSenser[i] -= this.MAX_WIDTH * this.MAX_HEIGH;
                        }

                        //重定对象名字
                        this.m_List[this.m_TopObj[i]].name = this.m_TopObj[i].ToString();
                        //设定数据
                        this.OnSetData((this.CURINDEX + this.MAX_HEIGH - 1) * this.MAX_WIDTH + i, this.m_BottomObj[i]);
                    }
                }
            }
        else if (eScrollType.Backward == m_Type)
        {
            // Backward stacks rows upward: scrolling on, the first row drops below BOTTOM and
            // jumps above the last row.
            if (m_List[this.m_BottomSenser[0]].transform.position.y < this.BOTTOM && this.CURINDEX < this.MAX_DATA_COUNT / this.MAX_WIDTH - this.MAX_HEIGH)
            {
                // The bottom row, which is also the sensor, moves up past the top and shows data
                // row CURINDEX + MAX_HEIGH − 1; the bottom and sensor indices then advance one row
                // together.
                this.CURINDEX++;
                for (int i = 0; i < this.MAX_WIDTH; ++i)
                {
                    this.m_List[this.m_BottomObj[i]].transform.localPosition += new Vector3(0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);

                    this.m_TopObj[i] = this.m_BottomObj[i];
                    this.m_BottomObj[i] += this.MAX_WIDTH;
                    if (this.m_BottomObj[i] >= this.MAX_WIDTH * this.MAX_HEIGH)
                    {
                        this.m_BottomObj[i] -= this.MAX_WIDTH * this.MAX_HEIGH;
                    }

                    this.m_BottomSenser[i] += this.MAX_WIDTH;
                    if (this.m_BottomSenser[i] >= this.MAX_WIDTH * this.MAX_HEIGH)
                    {
                        this.m_BottomSenser[i] -= this.MAX_WIDTH * this.MAX_HEIGH;
                    }

                    //重定对象名字
                    this.m_List[this.m_BottomObj[i]].name = this.m_BottomObj[i].ToString();
                    //设定数据
                    this.OnSetData((this.CURINDEX + this.MAX_HEIGH - 1) * this.MAX_WIDTH + i, this.m_TopObj[i]);
                }
            }

            // The top row has risen above TOP, the height Init took from its start position, so it
            // returns below the first row and shows data row CURINDEX after the decrement.
            if (m_List[this.m_TopObj[0]].transform.position.y > this.TOP && this.CURINDEX > 0)
            {
                this.CURINDEX--;
                for (int i = 0; i < MAX_WIDTH; ++i)
                {
                    this.m_List[this.m_TopObj[i]].transform.localPosition -= new Vector3(0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);

                    this.m_BottomObj[i] = this.m_TopObj[i];
                    this.m_TopObj[i] -= this.MAX_WIDTH;
                    if (this.m_TopObj[i] < 0)
                    {
                        this.m_TopObj[i] += this.MAX_WIDTH * this.MAX_HEIGH;
                    }

                    this.m_BottomSenser[i] -= this.MAX_WIDTH;
                    if (this.m_BottomSenser[i] < 0)
                    {
                        this.m_BottomSenser[i] += this.MAX_WIDTH * this.MAX_HEIGH;
                    }

                    //重定对象名字
                    this.m_List[this.m_TopObj[i]].name = this.m_TopObj[i].ToString();
                    //设定数据
                    this.OnSetData(this.CURINDEX * this.MAX_WIDTH + i, this.m_BottomObj[i]);
                }
            }
        }
        }
        else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
			// Horizontal mode mirrors the vertical logic with columns: MAX_HEIGH objects move
			// together by MAX_WIDTH*CELL_WIDTH, and data ids are column*MAX_HEIGH + row.
			if(m_Type == eScrollType.Forward)
			{
	            // Forward columns run toward positive x, so scrolling on drags the first column
	            // left past TOP. It then moves right after the last column and shows data column
	            // CURINDEX + MAX_WIDTH − 1.
	            if (m_List[this.m_TopObj[0]].transform.position.x < this.TOP && CURINDEX < this.MAX_DATA_COUNT / MAX_HEIGH - this.MAX_WIDTH)
	            {
	                this.CURINDEX++;
	                for (int i = 0; i < this.MAX_HEIGH; ++i)
	                {
	                    this.m_List[this.m_TopObj[i]].transform.localPosition += new Vector3(this.MAX_WIDTH * this.CELL_WIDTH, 0f, 0f);

	                    this.m_BottomObj[i] = this.m_TopObj[i];
	                    this.m_TopObj[i] += this.MAX_HEIGH;
	                    if (this.m_TopObj[i] >= this.MAX_WIDTH * this.MAX_HEIGH)
	                    {
	                        this.m_TopObj[i] -= this.MAX_WIDTH * this.MAX_HEIGH;
	                    }

	                    this.m_BottomSenser[i] += this.MAX_HEIGH;
	                    if (this.m_BottomSenser[i] >= this.MAX_WIDTH * this.MAX_HEIGH)
	                    {
	                        this.m_BottomSenser[i] -= this.MAX_WIDTH * this.MAX_HEIGH;
	                    }

	                    //重定对象名字
	                    this.m_List[this.m_TopObj[i]].name = this.m_TopObj[i].ToString();
	                    //设定数据
	                    this.OnSetData((this.CURINDEX + this.MAX_WIDTH - 1) * this.MAX_HEIGH + i, this.m_BottomObj[i]);
	                }
	            }

	            // Scrolling back pushes the sensor column right past BOTTOM; the last column moves
	            // left before the first and shows data column CURINDEX.
	            if (m_List[this.m_BottomSenser[0]].transform.position.x > this.BOTTOM && this.CURINDEX > 0)
	            {
	                this.CURINDEX--;
	                for (int i = 0; i < this.MAX_HEIGH; ++i)
	                {
	                    this.m_List[this.m_BottomObj[i]].transform.localPosition -= new Vector3(this.MAX_WIDTH * this.CELL_WIDTH, 0f, 0f);

	                    this.m_TopObj[i] = this.m_BottomObj[i];
	                    this.m_BottomObj[i] -= this.MAX_HEIGH;
	                    if (this.m_BottomObj[i] < 0)
	                    {
	                        this.m_BottomObj[i] += this.MAX_WIDTH * this.MAX_HEIGH;
	                    }

	                    this.m_BottomSenser[i] -= this.MAX_HEIGH;
	                    if (this.m_BottomSenser[i] < 0)
	                    {
	                        this.m_BottomSenser[i] += this.MAX_WIDTH * this.MAX_HEIGH;
	                    }

	                    //重定对象名字
	                    this.m_List[this.m_BottomObj[i]].name = this.m_BottomObj[i].ToString();
	                    //设定数据
	                    this.OnSetData(this.CURINDEX * this.MAX_HEIGH + i, this.m_TopObj[i]);
	                }
	            }
			}
			else if(m_Type == eScrollType.Backward)
			{
				// Backward lays columns out leftward: scrolling on, the first column passes BOTTOM
				// and jumps left of the last column.
				if(m_List[this.m_BottomSenser[0]].transform.position.x > BOTTOM && CURINDEX < this.MAX_DATA_COUNT / MAX_HEIGH - this.MAX_WIDTH)
				{
					// The first column, which is also the sensor, moves left past the last column
					// and shows data column CURINDEX + MAX_WIDTH − 1.
					CURINDEX ++;
					for(int i=0;i<MAX_HEIGH;++i)
					{
						this.m_List[this.m_BottomObj[i]].transform.localPosition -= new Vector3(MAX_WIDTH * this.CELL_WIDTH,0f,0f);
						
						m_TopObj[i] = m_BottomObj[i];
						m_BottomObj[i] += MAX_HEIGH;
						if(m_BottomObj[i] >= MAX_WIDTH * MAX_HEIGH)
						{
							m_BottomObj[i] -= MAX_WIDTH * MAX_HEIGH;
						}
						
						m_BottomSenser[i] += MAX_HEIGH;
						if(m_BottomSenser[i] >= MAX_WIDTH * MAX_HEIGH)
						{
							m_BottomSenser[i] -= MAX_WIDTH * MAX_HEIGH;
						}

						//重定对象名字
	                    this.m_List[this.m_BottomObj[i]].name = this.m_BottomObj[i].ToString();
	                    //设定数据
	                    this.OnSetData((this.CURINDEX + this.MAX_WIDTH - 1) * this.MAX_HEIGH + i, this.m_TopObj[i]);
					}
				}
				
				// The leftmost column has passed left of TOP while scrolling back, so it returns
				// to the right end and shows data column CURINDEX.
				if(m_List[this.m_TopObj[0]].transform.position.x < TOP && CURINDEX > 0)
				{
					CURINDEX --;
					for(int i=0;i<MAX_HEIGH;++i)
					{
						this.m_List[this.m_TopObj[i]].transform.localPosition += new Vector3(MAX_WIDTH * this.CELL_WIDTH,0f,0f);
						
						m_BottomObj[i] = m_TopObj[i];											
						m_TopObj[i] -= MAX_HEIGH;
						if(m_TopObj[i] < 0)
						{
							m_TopObj[i] += MAX_WIDTH * MAX_HEIGH;
						}
						
						m_BottomSenser[i] -= MAX_HEIGH;
						if(m_BottomSenser[i] < 0)
						{
							m_BottomSenser[i] += MAX_WIDTH * MAX_HEIGH;
						}

						//重定对象名字
	                    this.m_List[this.m_TopObj[i]].name = this.m_TopObj[i].ToString();
	                    //设定数据
	                    this.OnSetData(this.CURINDEX * this.MAX_HEIGH + i, this.m_BottomObj[i]);
					}
				}
			}
        }
	}

	/// <summary>
	/// Adds a new T to every pooled object and returns the components in pool order, optionally
	/// binding item i to object i. The out array is always allocated with MAX_WIDTH*MAX_HEIGH
	/// slots, so when Init has not run or the pool is short it comes back full of nulls.
	/// </summary>
	public void AddComponentToObj<T>(out T[] iComponentAy, bool iSetData = false) where T : Component
    {
        iComponentAy = new T[MAX_WIDTH * MAX_HEIGH];
		if (this.m_UIScrollView == null)
		{
			return;
		}

		if (this.m_List.Count == 0)
		{
			return;
		}

		if (this.m_List.Count < (MAX_WIDTH * MAX_HEIGH))
		{
			return;
		}

		for (int i=0;i<MAX_WIDTH * MAX_HEIGH; ++i)
		{
            iComponentAy[i] = this.m_List[i].AddComponent<T>();
            if (iSetData)
				this.OnSetData(i, i);
		}
    }

    /// <summary>
    /// List form of the array overload; on the early returns the list comes back empty.
    /// </summary>
    public void AddComponentToObj<T>(out List<T> iComponentAy, bool iSetData = false) where T : Component
    {
        iComponentAy = new List<T>();
        if (this.m_UIScrollView == null)
        {
            return;
        }

        if (this.m_List.Count == 0)
        {
            return;
        }

        if (this.m_List.Count < (MAX_WIDTH * MAX_HEIGH))
        {
            return;
        }

        for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
        {
            iComponentAy.Add(this.m_List[i].AddComponent<T>());
            if (iSetData)
                this.OnSetData(i, i);
        }
    }

	/// <summary>
	/// Clones the template MAX_WIDTH*MAX_HEIGH times under the scroll view and places clone i at
	/// line i / line size, slot i % line size; for example, vertical Forward with W 2 and cell
	/// (100, 80) puts clone 5 at iPos + (100, −160). With iIsInitData set, each clone is bound to
	/// item i as it is added. Vertical Forward needs MAX_HEIGH of at least 3, and horizontal
	/// Forward needs MAX_WIDTH of at least 3, or the sensor index is negative.
	/// </summary>
	public void Init(int iWidht, int iHeight, Vector2 iCell, Vector3 iPos, int iDataCount,
	                Transform iTmp, onSetData iOnSetData, bool iIsInitData = true, eScrollType iType = eScrollType.Forward)
	{
		this.m_RewardBarSampleObj = iTmp.gameObject;
		 
		MAX_WIDTH = iWidht;
		MAX_HEIGH = iHeight;
	 
		CELL_WIDTH = iCell.x;
		CELL_HEIGHT = iCell.y;

		// Must follow the MAX_WIDTH and MAX_HEIGH assignments and the scroll view lookup; the
		// setter rounds with them.
		m_UIScrollView = this.gameObject.GetComponent<UIScrollView>();
		m_Max_Data_Count = iDataCount;
		mOriPos = iPos;
		OnSetData = iOnSetData;
        mUIPanel = this.gameObject.GetComponent<UIPanel>();
		// The ring arrays hold one entry per object in a recycled line: a vertical list moves rows
		// of MAX_WIDTH, a horizontal list moves columns of MAX_HEIGH.
		if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
		{
			m_TopObj = new int[MAX_WIDTH];
			m_BottomSenser = new int[MAX_WIDTH];
			m_BottomObj = new int[MAX_WIDTH];
		}
		else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			m_TopObj = new int[MAX_HEIGH];
			m_BottomSenser = new int[MAX_HEIGH];
			m_BottomObj = new int[MAX_HEIGH];
		}

		m_Type = iType;
		float nTmp = 0f;
		for(int i=0;i<MAX_WIDTH * MAX_HEIGH;++i)
		{
			GameObject nCloneObj = Instantiate(iTmp.gameObject) as GameObject;
			this.m_UIScrollView.gameObject.AddChild(nCloneObj);
			nCloneObj.name = i.ToString();

            nCloneObj.transform.localScale = iTmp.localScale;

			if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
			{
				if(m_Type == eScrollType.Forward)
				{
					// Integer division gives the row; Forward rows grow downward and Backward rows
					// upward.
					nTmp = -(i / MAX_WIDTH) * iCell.y;
				}
				else if(m_Type == eScrollType.Backward)
				{
					nTmp = (i / MAX_WIDTH) * iCell.y; 
				}
 
            }
			else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
			{
				if(m_Type == eScrollType.Forward)
				{
					nTmp = -(i / MAX_HEIGH) * iCell.x;
				}
				else if(m_Type == eScrollType.Backward)
				{
					nTmp = (i / MAX_HEIGH) * iCell.x; 
				}
			}

			if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
			{
				nCloneObj.transform.localPosition = iPos + new Vector3(i % MAX_WIDTH * iCell.x, nTmp, 0);
			}
			else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
			{
				// Horizontal layout negates nTmp, so Forward columns grow toward positive x and
				// Backward columns toward negative x, while i % MAX_HEIGH stacks the items of a
				// column upward.
				nCloneObj.transform.localPosition = iPos + new Vector3(nTmp * -1f, i % MAX_HEIGH * iCell.y, 0);
			}

			m_List.Add(nCloneObj);
			if(iIsInitData)
				OnSetData(i,i);
		}

        CURINDEX = 0;
		if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
        {
           for (int i = 0; i < MAX_WIDTH; ++i)
           {
               if (m_Type == eScrollType.Forward)
               {
                   m_TopObj[i] = i;
                   m_BottomSenser[i] = MAX_WIDTH * (MAX_HEIGH - 3) + i;
                   m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
               }
				else if(m_Type == eScrollType.Backward)
				{
				 	 m_TopObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
			       	 m_BottomSenser[i] = i;
			      	 m_BottomObj[i] = i;
				}
           }
        }
		else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
           for (int i = 0; i < MAX_HEIGH; ++i)
           {
               if (m_Type == eScrollType.Forward)
               {
                   m_TopObj[i] = i;
                   m_BottomSenser[i] = MAX_HEIGH * (MAX_WIDTH - 3) + i;
                   m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_HEIGH - i);
               }
				else if(m_Type == eScrollType.Backward)
				{
				 	 m_TopObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_HEIGH - i);
			       	 m_BottomSenser[i] = i;
			      	 m_BottomObj[i] = i;
				}
           }
        }

        //设定顶部、底部内容消失和出现位置
		if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
        {
			if(m_Type == eScrollType.Forward)
			{
				// Each threshold is found by placing the template at a local point and reading its
				// world position, because Update compares world coordinates. For vertical Forward,
				// TOP is two cells plus 10 units above the origin, and BOTTOM is the sensor row's
				// start height.
				iTmp.localPosition = new Vector3(0, iPos.y + (2 * CELL_HEIGHT) + 10, 0f);
	            TOP = iTmp.position.y;

	            iTmp.localPosition = m_List[m_BottomSenser[0]].transform.localPosition;
	            BOTTOM = iTmp.position.y;
			}
			else if(m_Type == eScrollType.Backward)
			{
				// Backward swaps the roles: BOTTOM is two cells plus 10 units below the origin,
				// and TOP is the top row's start height.
				iTmp.localPosition = new Vector3(0,iPos.y  - (2 * CELL_HEIGHT) - 10, 0f);
	            BOTTOM = iTmp.position.y;

	            iTmp.localPosition = m_List[m_TopObj[0]].transform.localPosition;
	            TOP = iTmp.position.y;
			}
        }
		else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
			 if(m_Type == eScrollType.Forward)
			 {
            	// For horizontal Forward, TOP is two cells plus 10 units left of the origin, and
            	// BOTTOM is the sensor column's start x.
            	iTmp.localPosition = new Vector3(iPos.x - (2 * CELL_WIDTH) - 10, 0, 0f);
	            TOP = iTmp.position.x;
	            iTmp.localPosition = m_List[m_BottomSenser[0]].transform.localPosition;
	            BOTTOM = iTmp.position.x;
			 }
			 else if(m_Type == eScrollType.Backward)
			 {
			 	 // For horizontal Backward, BOTTOM is two cells plus 10 units right of the origin,
			 	 // and TOP is the leftmost column's start x.
			 	 iTmp.localPosition = new Vector3(iPos.x + (2 * CELL_WIDTH) + 10,0,0f);
				 BOTTOM = iTmp.position.x;
				
				 iTmp.localPosition = m_List[m_TopObj[0]].transform.localPosition;
				 TOP = iTmp.position.x;
			 }
        }

        // The template stays hidden so only the pooled clones show.
        iTmp.gameObject.SetActive(false);

        CheckShowNum();
    }

	/// <summary>
	/// Runs Init without binding, then adds a T to each clone and binds item i to object i only
	/// after the component exists, so the callback can use iComponentAy[i]. The array must hold at
	/// least MAX_WIDTH*MAX_HEIGH elements; if it is null, no component is added and nothing is
	/// bound.
	/// </summary>
	public void Init<T>(int iWidth, int iHeight, Vector2 iCell, Vector3 iPos, int iDataCount,
	                Transform iTmp, onSetData iOnSetData, ref T[] iComponentAy, eScrollType iType = eScrollType.Forward) where T : Component
	{
		m_Type = iType;
		Init(iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData, false, iType);

		for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
		{
			if(iComponentAy != null)
			{
				iComponentAy[i] = m_List[i].AddComponent<T>();
				OnSetData(i, i);
			}
		}
    }

	/// <summary>
	/// List form: the components are appended, so any entries the list already has stay ahead of
	/// them; a null list adds and binds nothing.
	/// </summary>
	public void Init<T>(int iWidth, int iHeight, Vector2 iCell, Vector3 iPos, int iDataCount,
	                Transform iTmp, onSetData iOnSetData, ref List<T>  iComponentAy, eScrollType iType = eScrollType.Forward) where T : Component
	{
		Init(iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData,false, iType);

		for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
		{
			if(iComponentAy != null)
			{
				iComponentAy.Add(m_List[i].AddComponent<T>());
				OnSetData(i, i);
			}
		}
    }

	/// <summary>
	/// Like the list Init, but always Forward and using GetComponent, so the template must already
	/// carry T or null entries are added.
	/// </summary>
	public void InitGetComponent<T>(int colSize, int linSize, Vector2 horSpace, Vector3 tablePos, int iDataCount,
	                Transform tra_DataTmp, onSetData set_Data, ref List<T>  objectList, UIEventListener.VoidDelegate onClick = null) where T : Component
	{
		Init(colSize, linSize, horSpace, tablePos, iDataCount, tra_DataTmp, set_Data, false, eScrollType.Forward);
		
		for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
		{
			if(objectList != null)
			{
				// An existing onClick on a clone is kept; only empty handlers get the given one.
				if(onClick != null && UIEventListener.Get(m_List[i]).onClick == null)
					UIEventListener.Get(m_List[i]).onClick = onClick;
				objectList.Add(m_List[i].GetComponent<T>());
				OnSetData(i, i);
			}
		}
    }
	
	/// <summary>
	/// Same as InitGetComponent with a required click handler, which each clone without an onClick
	/// receives whenever iComponentAy is not null.
	/// </summary>
	public void InitGetComponentAddEvent<T>(int iWidth, int iHeight, Vector2 iCell, Vector3 iPos, int iDataCount,
	                Transform iTmp, onSetData iOnSetData, ref List<T>  iComponentAy, UIEventListener.VoidDelegate iClickEvent) where T : Component
	{
		Init(iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData, false, eScrollType.Forward);
		
		for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
		{
			if(iComponentAy != null)
			{
				if(UIEventListener.Get(m_List[i]).onClick == null)
					UIEventListener.Get(m_List[i]).onClick = iClickEvent;
				iComponentAy.Add(m_List[i].GetComponent<T>());
				OnSetData(i, i);
			}
		}
    }

    //  最重要的功能函数，索引重置
    public void RsInit(int iDataCount)
    {
        // Rebinds the pool to items 0..W*H−1, rebuilds the original layout, rings and CURINDEX,
        // then moves the scroll view to zero and clears the panel's clip offset, which together
        // undo any scrolling. Objects are bound before the new count is stored, so a callback that
        // reads m_Max_Data_Count sees the old value. Horizontal nTmp is not negated here, which
        // matches Init's layout, where it is.
        if (this.m_UIScrollView == null)
        {
            return;
        }

        //定义对象索引
        float nTmp = 0f;
        for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
        {
            m_List[i].name = i.ToString();
            //设定数据
            OnSetData(i, i);

            if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
            {
                if (m_Type == eScrollType.Forward)
                {
                    nTmp = -(i / MAX_WIDTH) * CELL_HEIGHT;
                }
                else if (m_Type == eScrollType.Backward)
                {
                    nTmp = (i / MAX_WIDTH) * CELL_HEIGHT;
                }

            }
            else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
            {
                if (m_Type == eScrollType.Forward)
                {
                    nTmp = (i / MAX_HEIGH) * CELL_WIDTH;
                }
                else if (m_Type == eScrollType.Backward)
                {
                    nTmp = -(i / MAX_HEIGH) * CELL_WIDTH;
                }
            }

            if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
            {
                m_List[i].transform.localPosition = mOriPos + new Vector3(i % MAX_WIDTH * CELL_WIDTH, nTmp, 0);
            }
            else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
            {
                m_List[i].transform.localPosition = mOriPos + new Vector3(nTmp, i % MAX_HEIGH * CELL_HEIGHT, 0);
            }
        }

        //重置索引
        m_Max_Data_Count = iDataCount;
        CURINDEX = 0;
        if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
        {
            for (int i = 0; i < MAX_WIDTH; ++i)
            {
                if (m_Type == eScrollType.Forward)
                {
                    m_TopObj[i] = i;
                    m_BottomSenser[i] = MAX_WIDTH * (MAX_HEIGH - 3) + i;
                    m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
                }
                else if (m_Type == eScrollType.Backward)
                {
                    m_TopObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
                    m_BottomSenser[i] = i;
                    m_BottomObj[i] = i;
                }
            }
        }
        else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            for (int i = 0; i < MAX_HEIGH; ++i)
            {
                if (m_Type == eScrollType.Forward)
                {
                    m_TopObj[i] = i;
                    m_BottomSenser[i] = MAX_HEIGH * (MAX_WIDTH - 3) + i;
                    m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_HEIGH - i);
                }
                else if (m_Type == eScrollType.Backward)
                {
                    m_TopObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_HEIGH - i);
                    m_BottomSenser[i] = i;
                    m_BottomObj[i] = i;
                }
            }
        }

        //回到中间位置
        this.gameObject.transform.localPosition = Vector3.zero;
        mUIPanel.clipOffset = Vector2.zero;

        CheckShowNum();
    }

    //局部重置数据个数
    public void ReSetDataCount(int iDataCount)
    {
        // Rebinds the current window without moving anything: each data id CURINDEX*line + i goes
        // to object id % pool size, the ring slot Update keeps for that id. For example, with W 2,
        // H 5 and CURINDEX 3, id 6 goes to object 6 and id 10 to object 0. CURINDEX is not lowered
        // when the count shrinks, so the callback must handle ids past the data.
        if (this.m_UIScrollView == null)
        {
            return;
        }

        for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
        {
            int nDataID = 0;
            int nIndex = 0;
            if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
            {
                nDataID = CURINDEX * MAX_WIDTH + i;
                nIndex = nDataID % (MAX_WIDTH * MAX_HEIGH);
            }
            else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
            {
                nDataID = CURINDEX * MAX_HEIGH + i;
                nIndex = nDataID % (MAX_WIDTH * MAX_HEIGH);
            }
            //设定数据
            OnSetData(nDataID, nIndex);
        }

        //重置索引
        m_Max_Data_Count = iDataCount;
        CheckShowNum();
    }

    /// <summary>
    /// Indexes by pool position, which after recycling is not the data index; ReSetDataCount's id %
    /// pool size mapping finds the object for a given data id.
    /// </summary>
    public GameObject GetObject(int iIndex)
    {
        return m_List[iIndex];
    }

    // Check Show Num
    private void CheckShowNum()
    {
        // Counts the items that fit in the panel along the scroll axis by truncating both sizes to
        // int; for example, panel height 430, cell 80 and W 2 give 430 / 80 = 5 rows, so 10 items.
        // Dragging is disabled when the rounded data count fits and enabled otherwise; a cell size
        // below 1 truncates to 0 and the division throws.
        int nDataTmp = 0;
        if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
        {
            nDataTmp = (int)mUIPanel.height / (int)CELL_HEIGHT * MAX_WIDTH;
        }
        else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            nDataTmp = (int)mUIPanel.width / (int)CELL_WIDTH * MAX_HEIGH;
        }

        if (MAX_DATA_COUNT <= nDataTmp)
        {
            this.Dragable = false;
        }
        else
        {
            this.Dragable = true;
        }
    }

   
    /// <summary>
    /// Rebuilds the window around a data row: iDataID is a row index, and id 0 returns without
    /// changes. In Backward mode with one column, object 2 lands at the origin showing the row; for
    /// example, id 5 sets CURINDEX 3, so object 2 shows 3 + 2 = 5, and id 1 puts object 1 there
    /// with CURINDEX 0.
    /// </summary>
    public void JumpData(int iDataID)
    {
        if (iDataID == 0)
        {
            return;
        }

        // This branch runs for either movement type and uses the vertical ring and row layout.
        if(m_Type == eScrollType.Backward)
        {
            Vector3 nDataff = mOriPos;
            if (iDataID == 1)
            {
                nDataff.y -= 1f * CELL_HEIGHT;
                CURINDEX = 0;
            }
            else if (iDataID >= 2)
            {
                nDataff.y -= 2f * CELL_HEIGHT;
                CURINDEX = iDataID - 2;
            }

			// Same Backward ring start as Init's vertical case.
			for (int i = 0; i < MAX_WIDTH; ++i) {
						m_TopObj [i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
						m_BottomSenser [i] = i;
						m_BottomObj [i] = i;
			}
			for (int i = 0; i < m_List.Count; ++i) {
						m_List [i].name = i.ToString ();
						// Every object keeps the origin's x and stacks upward by row, so the
						// objects of a row share one x.
						m_List [i].LocalPostion (new Vector3 (nDataff.x, nDataff.y + (i / MAX_WIDTH) * CELL_HEIGHT, nDataff.z));
			             D.Log ("Pos = " + m_List [i].transform.localPosition.ToString ());
                         this.OnSetData(this.CURINDEX * this.MAX_WIDTH + i, i);
			}

            // Uses the SpringPanel already on the scroll view object; target zero springs the view
            // back to its start position.
            SpringPanel mSpringPanel = this.m_UIScrollView.GetComponent<SpringPanel>();
            mSpringPanel.target = Vector3.zero;
            mSpringPanel.enabled = true;
        }
        // Vertical Forward sets CURINDEX to the row itself and relays the pool downward from the
        // origin with the Forward ring start, leaving the panel where it is; horizontal Forward
        // lists are not touched.
        if (this.ScrollView.movement == UIScrollView.Movement.Vertical && m_Type == eScrollType.Forward)
		{
			CURINDEX = iDataID;
			for(int i = 0; i < MAX_WIDTH; ++i) {
				m_TopObj[i] = i;
				m_BottomSenser[i] = (MAX_WIDTH) * (MAX_HEIGH - 3) + i;
				m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
			}
			Vector3 vOri = mOriPos;
			foreach (GameObject item in m_List)
			{
				// IndexOf gives each object's list index, which then sets its name, its row offset
				// and its binding.
				int nIndex = m_List.IndexOf(item);
				item.name = nIndex.ToString();
				float z = -(nIndex / MAX_WIDTH) * CELL_HEIGHT;
				Vector3 vNewPos = new Vector3(vOri.x, vOri.y + z, vOri.z);
				item.transform.localPosition = vNewPos;
				int nDataIndex = 0;
                int nObjIndex = 0;
                nDataIndex = this.CURINDEX * this.MAX_WIDTH + nIndex;
                nObjIndex = nIndex;
                OnSetData(nDataIndex, nObjIndex);
			}
		}
    }

    //  welfare reset
    public void WelfareInit(int iDataCount)
    {
        // Performs the same rebinding, relayout and ring reset as RsInit, but leaves the scroll
        // view position and panel clip offset as they are.
        if (this.m_UIScrollView == null)
        {
            return;
        }

        //定义对象索引
        float nTmp = 0f;
        for (int i = 0; i < MAX_WIDTH * MAX_HEIGH; ++i)
        {
            m_List[i].name = i.ToString();
            //设定数据
            OnSetData(i, i);

            if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
            {
               if (m_Type == eScrollType.Forward)
               {
                    nTmp = -(i / MAX_WIDTH) * CELL_HEIGHT;
               }
               else if (m_Type == eScrollType.Backward)
               {
                    nTmp = (i / MAX_WIDTH) * CELL_HEIGHT;
               }
            }
            else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
            {
                if (m_Type == eScrollType.Forward)
                {
                    nTmp = (i / MAX_HEIGH) * CELL_WIDTH;
                }
                else if (m_Type == eScrollType.Backward)
                {
                    nTmp = -(i / MAX_HEIGH) * CELL_WIDTH;
                }
            }

            if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
            {
                m_List[i].transform.localPosition = mOriPos + new Vector3(i % MAX_WIDTH * CELL_WIDTH, nTmp, 0);
            }
            else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
            {
                m_List[i].transform.localPosition = mOriPos + new Vector3(nTmp, i % MAX_HEIGH * CELL_HEIGHT, 0);
            }
        }

        //重置索引
        m_Max_Data_Count = iDataCount;
        CURINDEX = 0;
        if (this.ScrollView.movement == UIScrollView.Movement.Vertical)
        {
            for (int i = 0; i < MAX_WIDTH; ++i)
            {
                if (m_Type == eScrollType.Forward)
                {
                    m_TopObj[i] = i;
                    m_BottomSenser[i] = MAX_WIDTH * (MAX_HEIGH - 3) + i;
                    m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
                }
                else if (m_Type == eScrollType.Backward)
                {
                    m_TopObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - i);
                    m_BottomSenser[i] = i;
                    m_BottomObj[i] = i;
                }
            }
        }
        else if (this.ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            for (int i = 0; i < MAX_HEIGH; ++i)
            {
                if (m_Type == eScrollType.Forward)
                {
                    m_TopObj[i] = i;
                    m_BottomSenser[i] = MAX_HEIGH * (MAX_WIDTH - 3) + i;
                    m_BottomObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_HEIGH - i);
                }
                else if (m_Type == eScrollType.Backward)
                {
                    m_TopObj[i] = MAX_WIDTH * MAX_HEIGH - (MAX_HEIGH - i);
                    m_BottomSenser[i] = i;
                    m_BottomObj[i] = i;
                }
            }
        }

        CheckShowNum();
    }

    #region 显示奖励列表效果相关

    /// <summary>
    /// Marks the effect as running and starts the reward coroutine; Update keeps recycling lines
    /// while it runs.
    /// </summary>
    public void StartShowReward(EDataGrowthDirectionType iType = EDataGrowthDirectionType.Top_To_Bottom)
    {
        m_IsEffects = true;
        CoroutineMgr.StartCoroutineEx(ShowRewardEffect(iType));
    }

    private IEnumerator ShowRewardEffect(EDataGrowthDirectionType iType)
    {
        // Dragging stays off for the whole effect, and the panel stays transparent during the
        // opening wait.
        m_UIScrollView.enabled = false;

        mUIPanel.alpha = 0f;
        yield return new WaitForSeconds(Wait_UIOpenFin_Length);

        // Bottom_To_Top restacks every object upward by one cell per list index at the origin's x,
        // a single-column layout.
        if (iType == EDataGrowthDirectionType.Bottom_To_Top)
        {
            for (int i = 0; i < m_List.Count; ++i)
            {
                Vector3 _ZeroChildPos = mOriPos;
                float _YAdjust = CELL_HEIGHT * i;
                m_List[i].transform.localPosition = new Vector3(_ZeroChildPos.x, _ZeroChildPos.y + _YAdjust, _ZeroChildPos.z);
            }
        }
        mUIPanel.alpha = 1f;
        // Uses the rounded count, so the padding slots the setter added also animate when a line
        // holds more than one item.
        int _RewardCount = m_Max_Data_Count;
        for (int i = 0; i < _RewardCount; ++i)
        {

            // i − (i / n) * n equals i % n; with 6 objects, item 8 uses object 2, the slot
            // Update's ring gives that item in a single column.
            GameObject _RewardBarObj = m_List[i - (i / m_List.Count) * m_List.Count];

            // Waits for the bar's tween to finish before scrolling on.
            yield return CoroutineMgr.StartCoroutineEx(ShowRewardBarEaseIn(_RewardBarObj)).coroutine;

            bool _IsLastData = i == _RewardCount - 1;
            if (_IsLastData)
            {
                break;
            }
            // Scrolls one cell for item i + 1 once enough bars are shown, and waits for the spring
            // to stop.
            yield return CoroutineMgr.StartCoroutineEx(ShowScrollingEffect(i + 1, iType)).coroutine;
        }

        // Re-enables dragging only when the animated items are longer than the panel along the
        // scroll axis; for example, 12 items × 80 = 960 > 400.
        m_UIScrollView.enabled = this.ScrollView.movement == UIScrollView.Movement.Vertical ? _RewardCount * CELL_HEIGHT > mUIPanel.height : _RewardCount * CELL_WIDTH > mUIPanel.width;
        m_IsEffects = false;
    }

    private IEnumerator ShowRewardBarEaseIn(GameObject iTweenObj)
    {
        Audio.PlaySound(RewardBar_SlideInSound, null);

        Vector3 _ObjPos = iTweenObj.transform.localPosition;
        // The bar starts at RewardBar_StartPos on the scroll-cross axis and tweens back into its
        // slot, keeping its other coordinates.
        Vector3 _StartPos = new Vector3(this.ScrollView.movement == UIScrollView.Movement.Vertical ? RewardBar_StartPos.x : _ObjPos.x, this.ScrollView.movement == UIScrollView.Movement.Horizontal ? RewardBar_StartPos.y : _ObjPos.y, _ObjPos.z);
        Vector3 _TargetPos = _ObjPos;

        iTweenObj.SetActive(true);
        iTweenObj.transform.localPosition = _StartPos;
        TweenParms _Parms = new TweenParms();
        _Parms.Prop("localPosition", _TargetPos);
        _Parms.Ease(RewardEaseType);
        _Parms.Delay(0f);
        // HOTween animates localPosition back to the slot, and the coroutine then waits the same
        // length, so the caller's yield ends as the tween does.
        HOTween.To(iTweenObj.transform, RewardBar_EaseIn_Length, _Parms);

        yield return new WaitForSeconds(RewardBar_EaseIn_Length);
    }

    private IEnumerator ShowScrollingEffect(int iNum, EDataGrowthDirectionType iType = EDataGrowthDirectionType.Top_To_Bottom)
    {
        Vector3 _ObjPos = m_UIScrollView.transform.localPosition;

        // Scrolling starts from item m_List.Count − 2: with 7 objects, items 1–4 appear without
        // moving, and from item 5 on the view springs one cell per item.
        if (iNum >= m_List.Count - 2)  //图标显示满了就开始滚动
        {
            // The offset is applied on y whatever the movement type: +CELL_HEIGHT for
            // Top_To_Bottom and −CELL_HEIGHT for Bottom_To_Top.
            Vector3 _EndPos = new Vector3(_ObjPos.x, _ObjPos.y + (iType == EDataGrowthDirectionType.Top_To_Bottom ? CELL_HEIGHT : CELL_HEIGHT * -1f), _ObjPos.z);
            SpringPanel.Begin(m_UIScrollView.gameObject, _EndPos, ScrollView_SpringStrength);
        }
        // NGUI's SpringPanel disables itself when it reaches its target, so this loop polls each
        // frame until the scroll ends.
        while (m_UIScrollView.GetComponent<SpringPanel>().enabled)
        {
            yield return null;
        }
    }

    #endregion
}
