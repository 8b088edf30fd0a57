/*
 * Each frame, keeps Target inactive while the gameplay manager reports a tutorial and active
 * otherwise; when Target is unset, this object is used. Target is read once, in Start.
 */
using UnityEngine;

public class DisableIfTutorial : MonoBehaviour
{
    public GameObject Target;
    private GameObject cachedGameObject;

    void Start()
    {
        cachedGameObject = Target != null ? Target : gameObject;
    }

    void Update()
    {
        if (cachedGameObject.activeSelf && SubSystem<GameplayMgr>.Instance.TutorialSystem)
        {
            cachedGameObject.SetActive(false);
        } else if (!cachedGameObject.activeSelf && !SubSystem<GameplayMgr>.Instance.TutorialSystem) {
            cachedGameObject.SetActive(true);
        }
    }
}
