/*
 * Draws a minimap that keeps the player centred and shows one coloured marker for each live role
 * on the stage. Update creates and moves the markers every frame, then scrolls the clipped panel
 * by the player's position rotated by the camera angle. Initialization removes markers of roles no
 * longer on the stage, rotates the anchor and loads the scene's map texture. RoleDisappear and the
 * single-role UpdateRole let outside code remove or recolour one marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMiniMapController : MonoBehaviourEx
{
    public GameObject mapAnchor;
    public UIPanel panel_MiniMap;
    public UITexture texture_Map;
    public UISprite sprite_MapRole;
    /// <summary>
    /// World-to-map factor applied to both marker positions and the panel offset.
    /// </summary>
    public float miniMapScale = 1.73f;

    /// <summary>
    /// One marker for each stage role ID, cloned from sprite_MapRole.
    /// </summary>
    Dictionary<uint, UISprite> sprite_MapRoles = new Dictionary<uint, UISprite>();

    void Update()
    {
        UpdateRole();

        if (Singleton<Stage>.Inst.player != null)
        {
            // Rotates the player position by the negative camera rotation and moves the panel the
            // opposite way, so the player stays centred in the clip area.
            Vector3 playerPosition = Quaternion.AngleAxis(-Singleton<Stage>.Inst.cameraRotation, Vector3.up)
                * Singleton<Stage>.Inst.player.position;
            panel_MiniMap.clipOffset = new Vector2(playerPosition.x, playerPosition.z) * miniMapScale;
            panel_MiniMap.cachedTransform.localPosition = -panel_MiniMap.clipOffset;
        }
    }

    public void Initialization()
    {
        sprite_MapRole.gameObject.SetActive(false);

        // The keys are copied first because removing entries while enumerating the dictionary
        // itself would throw.
        uint[] keys = new uint[sprite_MapRoles.Count];
        sprite_MapRoles.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            if (Singleton<Stage>.Inst.roles.ContainsKey(keys[i])) continue;

            Destroy(sprite_MapRoles[keys[i]].gameObject);
            sprite_MapRoles.Remove(keys[i]);
        }

        // Rotates the anchor by the camera rotation, which matches the counter-rotation applied to
        // the player position in Update.
        mapAnchor.transform.localRotation = Quaternion.Euler(0, 0, Singleton<Stage>.Inst.cameraRotation);
        // The scene ID is padded to five digits, e.g. scene 12 loads "MAP_00012".
        TextureManager.Load("MAP_" + Singleton<Stage>.Inst.sceneId.ToString("00000"), texture_Map, ResourceManagement.ResAllocKind.OnDemand);
    }

    public void UpdateRole()
    {
        foreach (uint key in Singleton<Stage>.Inst.roles.Keys)
        {
            // Dead and disappearing roles are skipped, so their markers stay where they were until
            // RoleDisappear or Initialization removes them.
            if (Singleton<Stage>.Inst.roles[key].isDead)
            {
                continue;
            }

            if (Singleton<Stage>.Inst.rolesDisappearing.ContainsKey(key))
            {
                continue;
            }

            if (!sprite_MapRoles.ContainsKey(key))
            {
                // Clones the hidden template under the same parent, so new markers share its panel
                // and anchor.
                GameObject clone = (GameObject)Instantiate(sprite_MapRole.gameObject);
                clone.SetActive(true);
                clone.transform.parent = sprite_MapRole.cachedTransform.parent;
                clone.transform.localScale = Vector3.one;
                clone.transform.localRotation = Quaternion.identity;

                UISprite sprite = clone.GetComponent<UISprite>();
                // Colour order: the player and roles the player owns are blue, the same force is
                // green, chest-rank NPCs are orange and everything else is red.
                if (key == Singleton<Role>.Inst.roleId)
                {
                    sprite.color = Consts.Unity_Color_MiniMapBlue;
                }
                else if (Singleton<Stage>.Inst.roles[key].ownerId == Singleton<Role>.Inst.roleId)
                {
                    sprite.color = Consts.Unity_Color_MiniMapBlue;
                }
                else if (Singleton<Stage>.Inst.roles[key].force == Singleton<Role>.Inst.appearanceData.force)
                {
                    sprite.color = Consts.Unity_Color_Green;
                }
                else
                {
                    if (Singleton<Data>.Inst.npcStageData.ContainsKey(Singleton<Stage>.Inst.roles[key].npcStageId) &&
                        Singleton<Data>.Inst.npcStageData[Singleton<Stage>.Inst.roles[key].npcStageId].rank == ENpcRank.Chest)
                    {
                        sprite.color = new Color32(255, 186, 0, 255);
                    }
                    else
                    {
                        sprite.color = Consts.m_Color_Red;
                    }
                }

                sprite_MapRoles.Add(key, sprite);
            }

            // Markers use world x and z as map x and y, scaled, e.g. (10, 0, 4) maps to (17.3,
            // 6.92).
            sprite_MapRoles[key].cachedTransform.localPosition = new Vector3(
               Singleton<Stage>.Inst.roles[key].transform.position.x,
               Singleton<Stage>.Inst.roles[key].transform.position.z,
               0) * miniMapScale;
        }
    }

    /// <summary>
    /// Recolours an existing marker with the same rules used when it was created. It returns if
    /// there is no marker, and it expects the role to still be in the stage's roles.
    /// </summary>
    public void UpdateRole(uint roleId)
    {
        UISprite tmp;
        if (!sprite_MapRoles.TryGetValue(roleId, out tmp))
        {
            return;
        }

        if (roleId == Singleton<Role>.Inst.roleId)
        {
            tmp.color = Consts.Unity_Color_MiniMapBlue;
        }
        else if (Singleton<Stage>.Inst.roles[roleId].ownerId == Singleton<Role>.Inst.roleId)
        {
            tmp.color = Consts.Unity_Color_MiniMapBlue;
        }
        else if (Singleton<Stage>.Inst.roles[roleId].force == Singleton<Role>.Inst.appearanceData.force)
        {
            tmp.color = Consts.Unity_Color_Green;
        }
        else
        {
            if (Singleton<Data>.Inst.npcStageData.ContainsKey(Singleton<Stage>.Inst.roles[roleId].npcStageId) &&
                Singleton<Data>.Inst.npcStageData[Singleton<Stage>.Inst.roles[roleId].npcStageId].rank == ENpcRank.Chest)
            {
                tmp.color = new Color32(255, 186, 0, 255);
            }
            else
            {
                tmp.color = Consts.m_Color_Red;
            }
        }
    }

    /// <summary>
    /// Destroys the marker's object and forgets the ID; a later UpdateRole pass makes a new marker
    /// if the role is still alive and listed.
    /// </summary>
    public void RoleDisappear(uint roleId)
    {
        if (!sprite_MapRoles.ContainsKey(roleId))
        {
            return;
        }

        Destroy(sprite_MapRoles[roleId].gameObject);
        sprite_MapRoles.Remove(roleId);
    }
}
