/*
 * Component exposing one assignable Font field and defining no behavior.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BatchChangeFont : MonoBehaviour
{
    public Font font;
}
