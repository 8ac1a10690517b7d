/*
 * Holds a single inspector-assigned parent transform reference and has no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class ParentT : MonoBehaviour
{
    public Transform myParent;
}
