/*
 * Controls whether a scene object can be tapped and, when a tap passes the game-state checks,
 * hands the object's name to the EventController on the object named Manager and starts the event.
 * OnEnable attaches TouchEvent to a TapGesture. It then gates touch by the current scene list and,
 * only if that passes, by the start-flag rules, and can schedule a timer that later switches touch
 * off. Every GameData lookup here is keyed by transform.name, so the GameObject's name identifies
 * all of its event data. The public TouchEvent* methods are UI entry points that run fewer of
 * these checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class EventView : MonoBehaviour {
    /// <summary>
    /// Seconds after each enable before NotTouchSet switches touch off; 0 means no timer is
    /// scheduled.
    /// </summary>
    public int canTouchSec;
    /// <summary>
    /// Taps counted against GetEventTouchCount; TouchEvent and TouchEventAndDestoryInEventScene
    /// both increment this same per-instance counter, and nothing in this class resets it.
    /// </summary>
    private int touch_count = 0;

    void OnEnable()
    {
        TouchScript.Gestures.TapGesture event_tap = GetComponent<TouchScript.Gestures.TapGesture>();
        if (null != event_tap)
        {
            // Without a TapGesture nothing is attached here, so TouchEvent then runs only if
            // something else calls it.
            event_tap.Tapped += TouchEvent;
        }

        // The flag rules apply only when the scene check passes; if the current scene is not
        // listed, touch stays disabled and the flags are never read.
        if (SetTouchInScene())
        {
            SetTouchInFlg();
        }

        if (0 != canTouchSec)
        {
            // Fires once per enable, e.g. canTouchSec 5 disables touch 5 seconds later; AddTo ties
            // the subscription to this component, so it is disposed if the object is destroyed
            // first.
            Observable.Timer(TimeSpan.FromSeconds(canTouchSec))
            .Subscribe(_ => {
                NotTouchSet();
            }).AddTo(this);
        }
    }

    /// <summary>
    /// Enables or disables the touch target depending on whether GameData's SceneString appears in
    /// this object's event scene list, and returns that result. A null list, or one whose first
    /// entry is empty, means no scene restriction: nothing is changed and true is returned. The
    /// target is picked in priority order: a BoxCollider on this object, else the GraphicCast on a
    /// child named GraphicCast, else a Button, whose interactable and enabled are both set. Only
    /// the first one found is toggled.
    /// </summary>
    private bool SetTouchInScene()
    {
        string[] scene = GameData.GetInstance().GetEventScene(transform.name);
        if (null != scene)
        {
            if (string.Empty != scene[0])
            {
                bool flg = false;
                // Scans every entry without breaking; a match anywhere sets flg, e.g. list
                // {"A","B"} with SceneString "B".
                for (int i = 0; i < scene.Length; i++)
                {
                    if (GameData.GetInstance().SceneString.Equals(scene[i]))
                    {
                        flg = true;
                    }
                }

                if (flg)
                {
                    if (null != GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = true;
                    }
                    else
                    {
                        if (null != transform.FindChild("GraphicCast"))
                        {
                            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = true;
                        }
                        else
                        {
                            if (null != GetComponent<Button>())
                            {
                                GetComponent<Button>().interactable = true;
                                GetComponent<Button>().enabled = true;
                            }
                        }
                    }
                }
                else
                {
                    if (null != GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        if (null != transform.FindChild("GraphicCast"))
                        {
                            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = false;
                        }
                        else
                        {
                            if (null != GetComponent<Button>())
                            {
                                GetComponent<Button>().interactable = false;
                                GetComponent<Button>().enabled = false;
                            }
                        }
                    }
                }

                if (flg)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Applies two optional flag gates to the same touch target chosen as in SetTouchInScene. The
    /// not-flag disables touch when its event flag is set and enables it otherwise; the yes-flag
    /// enables touch when its flag is set and disables it otherwise. Null or empty names skip their
    /// block.
    /// </summary>
    private void SetTouchInFlg()
    {
        string not_flg = GameData.GetInstance().GetStartEventNotFlg(transform.name);
        if (null != not_flg)
        {
            if (string.Empty != not_flg)
            {
                if (GameData.GetInstance().GetEventFlg(not_flg))
                {
                    if (null != GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        if (null != transform.FindChild("GraphicCast"))
                        {
                            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = false;
                        }
                        else
                        {
                            if (null != GetComponent<Button>())
                            {
                                GetComponent<Button>().interactable = false;
                                GetComponent<Button>().enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    if (null != GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = true;
                    }
                    else
                    {
                        if (null != transform.FindChild("GraphicCast"))
                        {
                            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = true;
                        }
                        else
                        {
                            if (null != GetComponent<Button>())
                            {
                                GetComponent<Button>().interactable = true;
                                GetComponent<Button>().enabled = true;
                            }
                        }
                    }
                }
            }
        }

        // Runs after the not-flag block, so when both names are configured this result is the one
        // that sticks: e.g. not-flag unset (enable) and yes-flag unset (disable) leaves touch
        // disabled.
        string yes_flg = GameData.GetInstance().GetStartEventFlg(transform.name);
        if (null != yes_flg)
        {
            if (string.Empty != yes_flg)
            {
                if (GameData.GetInstance().GetEventFlg(yes_flg))
                {
                    if (null != GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = true;
                    }
                    else
                    {
                        if (null != transform.FindChild("GraphicCast"))
                        {
                            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = true;
                        }
                        else
                        {
                            if (null != GetComponent<Button>())
                            {
                                GetComponent<Button>().interactable = true;
                                GetComponent<Button>().enabled = true;
                            }
                        }
                    }
                }
                else
                {
                    if (null != GetComponent<BoxCollider>())
                    {
                        GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        if (null != transform.FindChild("GraphicCast"))
                        {
                            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = false;
                        }
                        else
                        {
                            if (null != GetComponent<Button>())
                            {
                                GetComponent<Button>().interactable = false;
                                GetComponent<Button>().enabled = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tap handler built as a chain of early returns before the event starts: UI pushes must be
    /// allowed, touching must be allowed, and the image under FullImgCanvas must not be showing. It
    /// then rechecks the not-flag and the scene list at tap time, independently of what OnEnable
    /// set up, and finally applies the tap count.
    /// </summary>
    public void TouchEvent(object sender, System.EventArgs e)
    {
        if(!GameData.GetInstance().CanPushUIFlg)
        {
            return;
        }
        if(GameData.GetInstance().CanTouchFlg)
        {
            // A visible full-size image blocks the tap.
            if (GameObject.Find("FullImgCanvas/Image").GetComponent<Image>().isActiveAndEnabled)
            {
                return;
            }

            Debug.Log("TouchEvent:" + transform.name);
            // The not-flag name picks its store by substring: names containing item_ are checked
            // as held items with GetItem, names containing FLG_ as event flags; a non-empty name
            // containing neither blocks nothing.
            if (GameData.GetInstance().GetStartEventNotFlg(transform.name) != string.Empty)
            {
                if (GameData.GetInstance().GetStartEventNotFlg(transform.name).Contains("item_"))
                {
                    if (GameData.GetInstance().GetItem(GameData.GetInstance().GetStartEventNotFlg(transform.name)))
                    {
                        return;
                    }
                }
                else if (GameData.GetInstance().GetStartEventNotFlg(transform.name).Contains("FLG_"))
                {
                    if (GameData.GetInstance().GetEventFlg(
                        GameData.GetInstance().GetStartEventNotFlg(transform.name)))
                    {
                        return;
                    }
                }
            }

            string[] scene = GameData.GetInstance().GetEventScene(transform.name);
            if (null != scene)
            {
                if (string.Empty != scene[0])
                {
                    bool flg = false;
                    for (int i = 0; i < scene.Length; i++)
                    {
                        if (GameData.GetInstance().SceneString.Equals(scene[i]))
                        {
                            flg = true;
                        }
                    }

                    if (!flg)
                    {
                        return;
                    }
                }
            }

            // With a count of 3, the first two taps only vibrate (when vibration is on) and
            // return, and the third reaches the event; later taps pass as well because touch_count
            // keeps rising. A count of 0 lets every tap through.
            int count = GameData.GetInstance().GetEventTouchCount(transform.name);
            if (0 != count)
            {
                touch_count++;
                if (touch_count < count)
                {
                    if(!GameData.GetInstance().IsVIBRATE)
                    {
                        return;
                    }

                    Handheld.Vibrate();
                    VibrateScript.vibrate(1);
                    return;
                }
            }

            Debug.Log("EVENT:" +transform.name);
            // MAGATAMA_ objects detach this handler so later taps are ignored, spawn the 3D pickup
            // prefab, and store the object's own name as an event flag before the event starts;
            // unlike other objects they pass true to SetEvent.
            if(transform.name.StartsWith("MAGATAMA_"))
            {
                GetComponent<TouchScript.Gestures.TapGesture>().Tapped -= TouchEvent;
                GameObject copy = Instantiate(Resources.Load<GameObject>("Prefab/GET_MAGATAMA_3D"),
                    Vector3.zero, Quaternion.identity);
                // Created at the origin and then moved, so the copy sits at this object's world
                // position without a parent.
                copy.transform.position = transform.position;

                GameData.GetInstance().SetEventFlg(transform.name);
                GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, true);
                GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
            }
            else
            {
                GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, false);
                GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
            }
        }
    }

   /// <summary>
   /// UI entry point that, once UI pushes are allowed, disables its GraphicCast, or else its Button
   /// together with any Image, and then starts the event. No scene, flag or count checks run, and a
   /// BoxCollider is left as it is.
   /// </summary>
   public void TouchEventInEventScene()
    {
        if(!GameData.GetInstance().CanPushUIFlg)
        {
            return;
        }

        if (null != transform.FindChild("GraphicCast"))
        {
            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = false;
        }
        else
        {
            if (null != GetComponent<Button>())
            {
                GetComponent<Button>().enabled = false;
                if(null != GetComponent<Image>())
                {
                    GetComponent<Image>().enabled = false;
                }
            }
        }

        GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, false);
        GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
    }

    /// <summary>
    /// Counted UI variant: uses the same touch_count logic as TouchEvent, e.g. with a count of 2
    /// the first press only vibrates, and on the qualifying press it starts the event and then
    /// destroys this GameObject.
    /// </summary>
    public void TouchEventAndDestoryInEventScene()
    {
        if(!GameData.GetInstance().CanPushUIFlg)
        {
            return;
        }

        int count = GameData.GetInstance().GetEventTouchCount(transform.name);
        if (0 != count)
        {
            touch_count++;
            if (touch_count < count)
            {
                if(!GameData.GetInstance().IsVIBRATE)
                {
                    return;
                }

                Handheld.Vibrate();
                VibrateScript.vibrate(1);
                return;
            }
        }

        GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, false);
        GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
        Destroy(gameObject);
    }

    /// <summary>
    /// Only the UI-push gate applies and the touch target stays enabled, so each press calls
    /// SetEvent and StartEvent again.
    /// </summary>
    public void TouchEventInEventSceneAtTouchOK()
    {
        if(!GameData.GetInstance().CanPushUIFlg)
        {
            return;
        }
        GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, false);
        GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
    }

    /// <summary>
    /// Once UI pushes are allowed the event is always registered with SetEvent, but names starting
    /// with TEXT_ skip StartEvent here.
    /// </summary>
    public void TouchEventCanMulti()
    {
        if(!GameData.GetInstance().CanPushUIFlg)
        {
            return;
        }
        GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, false);
        if(!transform.name.StartsWith("TEXT_"))
        {
            GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
        }
    }

    /// <summary>
    /// Timer callback scheduled in OnEnable; it turns off the GraphicCast or else the Button
    /// (leaving interactable as it is), and a BoxCollider is left alone.
    /// </summary>
    private void NotTouchSet()
    {
        if (null != transform.FindChild("GraphicCast"))
        {
            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = false;
        }
        else
        {
            if (null != GetComponent<Button>())
            {
                GetComponent<Button>().enabled = false;
            }
        }
    }

    /// <summary>
    /// UI counterpart of the MAGATAMA_ branch in TouchEvent. It returns at once if the object's own
    /// name is already set as an event flag. Otherwise it disables the touch target, spawns the
    /// pickup prefab as a child in local space, records the flag and starts the event with false.
    /// Because the flag is written before the event starts, any later call stops at the first
    /// check.
    /// </summary>
    public void TouchMagatama()
    {
        if(GameData.GetInstance().GetEventFlg(transform.name))
        {
            return;
        }

        if (null != transform.FindChild("GraphicCast"))
        {
            transform.FindChild("GraphicCast").GetComponent<GraphicCast>().enabled = false;
        }
        else
        {
            if (null != GetComponent<Button>())
            {
                GetComponent<Button>().enabled = false;
            }
        }

        GameObject copy = Instantiate(Resources.Load<GameObject>("Prefab/GET_MAGATAMA"),
                Vector3.zero, Quaternion.identity);
        copy.transform.SetParent(transform, false);
        GameData.GetInstance().SetEventFlg(transform.name);

        GameObject.Find("Manager").GetComponent<EventController>().SetEvent(transform.name, false);
        GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
    }
}
