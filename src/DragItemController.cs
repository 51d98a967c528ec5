/*
 * Declares delegate types for dragging items: a bool update check given indexes and a position, a
 * root-change notice, and an init callback that receives a 2-D GameObject grid.
 */
using UnityEngine;

public delegate bool DragItemUpdateProc(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition);
public delegate void DragRootChangeProc(int dataIndex, int lineIndex, int itemIndex);
public delegate void DragItemControllerInitEnd(GameObject[,] items);
