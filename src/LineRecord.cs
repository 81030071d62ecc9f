/*
 * Declares no members, so it adds no behaviour to its GameObject.
 */
using UnityEngine;

public class LineRecord : MonoBehaviour
{

}
