// Stand-in for the minimap asset's item (bl_MiniMapItem): while it is enabled, its object's mark
// shows on the minimap.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour { }
