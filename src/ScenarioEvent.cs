/*
 * Base for stage intro scripts that decide when combat starts.
 */
using UnityEngine;
using UnityEngine.UI;

abstract public class ScenarioEvent : MonoBehaviour
{

    abstract public int StageNumber { get; }

    virtual public void ScenarioStart(GameController controller) { }
}
