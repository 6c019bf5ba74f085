/*
 * Scrolls a row of sprite tiles sideways forever by moving this object each frame and recycling
 * tiles that leave view. Start measures the template sprite's width and clones it beside itself
 * until the row spans at least ScreenWidth. A linked list keeps the tiles ordered from the one
 * that will leave first to the one added last. Update moves that first tile past the last one, at
 * most once per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfiniteScroll : MonoBehaviour
{
    public GameObject InfiniteGO;
    public float speed = 10;
    public bool Right2Left = true;
    public float ScreenWidth = 21.0f;
    private float dir;
    private float width;
    private LinkedList<Transform> backgroundPart;

    // Use this for initialization
    void Start()
    {
        if(Right2Left)
            dir = -1.0f;
        else
            dir = 1.0f;

        width  = InfiniteGO.GetComponent<SpriteRenderer>().bounds.size.x;

        float surface = width;
        backgroundPart = new LinkedList<Transform>();
        backgroundPart.AddLast(InfiniteGO.transform);

        GameObject bottonClone;
        do
        {
            // Right2Left gives dir -1, so clones go right: with width 8 and ScreenWidth 21 they
            // land at +8 and +16, stopping once surface is 24 (three tiles); the do-while always
            // adds at least one clone.
            bottonClone = (GameObject)Instantiate(InfiniteGO, new Vector3(
                InfiniteGO.transform.position.x - surface * dir,
                InfiniteGO.transform.position.y, InfiniteGO.transform.position.z), Quaternion.identity);
            bottonClone.transform.SetParent(transform);
            backgroundPart.AddLast(bottonClone.transform);
            surface += width;

        } while (surface < ScreenWidth );
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 temp = new Vector3(speed * dir, 0, 0);
        
        temp *= Time.deltaTime;
        transform.Translate(temp);

        Transform firstOne = backgroundPart.First.Value;
        if(Right2Left)
        {
            // The second test decides: it holds once the tile's right edge is left of the camera's
            // x.
            if( firstOne!=null && firstOne.position.x < Camera.main.transform.position.x && firstOne.position.x + width < Camera.main.transform.position.x )
            {
                Vector3 p = backgroundPart.Last.Value.transform.position;
                firstOne.position = new Vector3(p.x + width, firstOne.position.y, firstOne.position.z);
    
                backgroundPart.Remove(firstOne);
                backgroundPart.AddLast(firstOne);
            }
        }
        else
        {
            if( firstOne!=null && firstOne.position.x + width > Camera.main.transform.position.x+ScreenWidth && firstOne.position.x > Camera.main.transform.position.x+ScreenWidth )
            {
                Vector3 p = backgroundPart.Last.Value.transform.position;
                firstOne.position = new Vector3(p.x - width, firstOne.position.y, firstOne.position.z);
    
                backgroundPart.Remove(firstOne);
                backgroundPart.AddLast(firstOne);
            }
        }
    }
}
