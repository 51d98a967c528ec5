/*
 * Serializable records for a story page: background, text ID, optional seal and a list of labels,
 * each with text and shadow styles.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RecordEditorData
{
	public string SavePackName;

	public string BackgroundTextrueName;

	public uint TextID;

	public bool IsSealExist;

	public string SealName;

	/// <summary>
	/// Seal size holds two ints, and seal position holds three floats.
	/// </summary>
	public int[] SealSize = new int[2];

	public float[] SealPosition = new float[3];

	public List<RecordEditorLabelData> LabelDataList = new List<RecordEditorLabelData>();
}

[Serializable]
public class RecordEditorLabelData
{
	public string TextObjName;

	public int TextFontSize;

	public byte TextEffectStyle;

	public int ShadowFontSize;

	public byte ShadowEffectStyle;

	/// <summary>
	/// Colors are four floats, effect distances two and positions three, for both the text and its
	/// shadow.
	/// </summary>
	public float[] TextColor = new float[4];

	public float[] TextEffectColor = new float[4];

	public float[] TextEffectDistance = new float[2];

	public float[] TextPosition = new float[3];

	public float[] ShadowColor = new float[4];

	public float[] ShadowEffectColor = new float[4];

	public float[] ShadowEffectDistance = new float[2];

	public float[] ShadowPosition = new float[3];
}
