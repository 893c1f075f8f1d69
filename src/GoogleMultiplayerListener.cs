/*
 * An empty MonoBehaviour that adds no behaviour to its object.
 */
using UnityEngine;
using UnionUltils;

public class GoogleMultiplayerListener : MonoBehaviour
{

}
