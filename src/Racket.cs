/*
 * Moves the paddle sideways to follow a touch or a held left mouse button, clamped between two
 * limit transforms, while the pause menu is not paused and GameMaster.Instance.start is false.
 * Each physics step, touch input is used when any touch exists, and the mouse otherwise. A press
 * whose raycast hits an object named "Pause" on layerSet calls pm.Pause() and sets touchPause,
 * which blocks dragging until release. A press that hits nothing calls StartBall on every ball
 * whose Rigidbody2D is kinematic. The clamp range depends on rd4's isExpand and isShrink flags and
 * the collider width stored in bound.
 */
using UnityEngine;
public class Racket : MonoBehaviour
{
    private new Rigidbody2D rigidbody;
    private Vector3 currentMousePos;
    public float speed = 5;
    public float extend = 0.5f;
    public Transform leftLimit; 
    public Transform rightLimit;
    public LayerMask layerSet;
    private bool touchPause = false;
    private PausedMenu pm;
    private Transform tran;
    private ReadDataLv4 rd4;
    private float bound;
    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        pm = FindObjectOfType<PausedMenu>();
        tran = transform;
        rd4 = FindObjectOfType<ReadDataLv4>();
        // The collider width is read once here, so the expand and shrink margins use the width the
        // paddle had at Start.
        bound = GetComponent<Collider2D>().bounds.size.x;
    }


    private void FixedUpdate()
    {
        if(pm.isPause)
        {
            return;
        }
        // Both movement and ball launching run only while start is false.
        if (!GameMaster.Instance.start )
        {
            if (Input.touchCount > 0) TouchControl(); else Moving();
        }
    }

    public void TouchControl()
    {
        int count = Input.touchCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                // Stationary touches are raycast too, so a finger resting on Pause keeps
                // touchPause set on every step.
                if (Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Stationary)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, layerSet);
                    if (hit)
                    {
                        if (hit.collider.gameObject.name == "Pause")
                        {
                            touchPause = true;
                            pm.Pause();
                        }

                    }
                    else
                    {
                        // Only a Began touch launches balls, so a finger held still does not
                        // retrigger StartBall each step.
                        if (GameMaster.Instance.balls.Count > 0 && Input.touches[i].phase == TouchPhase.Began)
                        {
                            foreach (GameObject g in GameMaster.Instance.balls)
                            {
                                if (g.GetComponent<Rigidbody2D>().isKinematic)
                                {
                                    g.GetComponent<Ball>().StartBall();
                                }
                            }
                        }
                        touchPause = false;
                    }



                }
                if (Input.touches[i].phase == TouchPhase.Moved)
                {
                    if (!touchPause)
                    {
                        Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        // Without both limits and rd4 the paddle does not move at all.
                        if (leftLimit && rightLimit && rd4)
                        {
                            float pos = 0;
                            if (!rd4.isShrink && !rd4.isExpand)
                            {
                                // With the left limit at -3, the right limit at 3 and extend at
                                // 0.5, the paddle centre is clamped to [-2.5, 2.5].
                                pos = Mathf.Clamp(currentMousePos.x, leftLimit.position.x + extend, rightLimit.position.x - extend);

                            }
                            else if (rd4.isExpand)
                            {
                                // The margin on each side grows by a quarter of the stored width;
                                // with bound 2 that is 0.5, so the range shrinks to [-2, 2].
                                pos = Mathf.Clamp(currentMousePos.x, leftLimit.position.x + extend + 0.25f * bound, rightLimit.position.x - extend - 0.25f * bound);
                            }
                            else if(rd4.isShrink)
                            {
                                // The margin on each side shrinks by a sixth of the stored width;
                                // with bound 3 and extend 0.5 the margins cancel, giving the full
                                // [-3, 3].
                                pos = Mathf.Clamp(currentMousePos.x, leftLimit.position.x + extend - 0.5f* 1/3f * bound, rightLimit.position.x - extend + 0.5f * 1 / 3f * bound);
                            }
                            // The transform is written directly and y is kept, so the paddle moves
                            // only along x.
                            transform.position = new Vector2(pos, transform.position.y);
                        }
                    }

                }


                // Lifting the finger clears touchPause so the next drag can move the paddle again.
                if (Input.touches[i].phase == TouchPhase.Ended)
                {
                    touchPause = false;
                }

            }

        }
    }

    public void Moving()
    {

        // The mouse path mirrors TouchControl, but any press that misses Pause launches balls,
        // because GetKeyDown fires only once per press.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, layerSet);
            if (hit)
            {
                if (hit.collider.gameObject.name == "Pause")
                {
                    touchPause = true;
                    pm.Pause();
                }

            }
            else
            {

                if (GameMaster.Instance.balls.Count > 0 )
                {
                    foreach (GameObject g in GameMaster.Instance.balls)
                    {
                        if (g.GetComponent<Rigidbody2D>().isKinematic)
                        {
                            g.GetComponent<Ball>().StartBall();
                        }
                    }
                }
                touchPause = false;
            }
        }
        // Releasing the button clears touchPause, like an ended touch.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {

            touchPause = false;
        }

        // While the button is held, the paddle follows the cursor with the same clamp rules as
        // touch dragging.
        if (Input.GetKey(KeyCode.Mouse0))
        {
            if (!touchPause)
            {
                Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (leftLimit && rightLimit && rd4)
                {
                    float pos = 0;
                    if (!rd4.isShrink && !rd4.isExpand)
                    {
                        pos = Mathf.Clamp(currentMousePos.x, leftLimit.position.x + extend, rightLimit.position.x - extend);
                        
                    }
                    else if (rd4.isExpand)
                    {
                        pos = Mathf.Clamp(currentMousePos.x, leftLimit.position.x + extend + 0.25f* bound, rightLimit.position.x - extend - 0.25f * bound);
                    }
                    else if (rd4.isShrink)
                    {
                        pos = Mathf.Clamp(currentMousePos.x, leftLimit.position.x + extend - 0.5f * 1 / 3f * bound, rightLimit.position.x - extend + 0.5f * 1 / 3f * bound);
                    }
                    transform.position = new Vector2(pos,transform.position.y);
                }

            }
        }

    }
}
