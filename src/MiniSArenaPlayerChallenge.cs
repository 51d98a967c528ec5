/*
 * Player kinds, and an arena player record that pairs two GUIDs with the player's actor and its
 * network handler.
 */
using System;
using UnityEngine;

public enum PLAYER_KIND
{
    PLAYER_KIND_NULL = 0,
    PLAYER_KIND_SYSTEM = 1,
    PLAYER_KIND_ME = 2,
    PLAYER_KIND_OTHER = 3,
}

public struct SArenaPlayer
{
    public UInt32 m_PlayerGUID;
    public UInt32 m_MapInstanceGUID;

    public CObjectActor m_Obj_Player;
    public CObject_PlayerNetwork_ThreeKingdom m_Network_Player;

    public UInt16 m_AniCtrlType;
}
