/*
 * Hooks a virtual list uses to fetch a Transform for an index and to release it.
 */
using UnityEngine;

public delegate void VirtualListReleaseItem(Transform item, int index);
public delegate Transform VirtualListRequestItem(int index);
