/*
 * Clicking this object's collider makes the follow camera on the scene object aMain Camera orbit
 * it instead.
 */
using System;
using UnityEngine;

[Serializable]
public class cameraretarget : MonoBehaviour
{
    public GameObject mycam;

    public camerafollow FollowCamera;

    public cameraretarget()
    {
    }

    public virtual void Awake()
    {
        mycam = GameObject.Find("aMain Camera");
        FollowCamera = (camerafollow)mycam.GetComponent(typeof(camerafollow));
    }

    public virtual void OnMouseDown()
    {
        FollowCamera.target = base.transform;
    }

    public virtual void Main()
    {
    }
}
