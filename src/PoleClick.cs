/*
 * Turns a press and release on this object's collider into player input. A release on the same
 * whole-pixel screen row as the press makes the player jump; any other release moves the player
 * one lane up or down, following the sign of the vertical drag.
 */
using UnityEngine;

public class PoleClick : MonoBehaviour {
    public PlayerMiniGames_5 player;

    


    private Vector2 currentSwipe;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private int dir;

    void OnMouseDown()
    {
        firstPressPos = Input.mousePosition;
    }

    void OnMouseUp()
    {
        secondPressPos = Input.mousePosition;


        // Truncated pixel rows are compared, so horizontal drags and vertical motion within the
        // same row count as a tap.
        if ((int)secondPressPos.y == (int)firstPressPos.y)
        {
            player.Jump();
        }
        else
        {
            DragEnd();
        }
    }


    void DragEnd()
    {
        // Only the signs are kept; y here is never zero, because the rows differ. Screen up calls
        // MoveUp, which lowers LineIndex.
        currentSwipe = new Vector3(Mathf.Sign(secondPressPos.x - firstPressPos.x),
                                    Mathf.Sign(secondPressPos.y - firstPressPos.y));
        currentSwipe.Normalize();

        firstPressPos = Vector2.zero;

        if (currentSwipe.y > 0)
        {
            player.MoveUp();
        }
        else
        {
            player.MoveDown();
        }
    }
}
