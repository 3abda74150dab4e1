// Stand-in for Photon PUN: PhotonView (view id, owner, RPC), Photon.MonoBehaviour and PhotonTransformView.
using System;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
    [NonSerialized] int id;
    [NonSerialized] PhotonPlayer ownerPlayer;
    [NonSerialized] bool sceneView;

    void Awake()
    {
        Assign();
    }

    void OnDestroy()
    {
        PhotonNetwork.views.RemoveAll(v => ReferenceEquals(v, this));
    }

    // Gives the view its id once: a network instantiation's owner and id, else the next free scene id.
    internal void Assign()
    {
        if (id != 0)
            return;
        PhotonPlayer p = PhotonNetwork.instantiatingFor;
        if (p != null)
        {
            ownerPlayer = p;
            p.viewCount++;
            id = p.ID * 1000 + p.viewCount;
        }
        else
        {
            sceneView = true;
            id = PhotonNetwork.NextSceneViewId();
        }
        PhotonNetwork.views.Add(this);
    }

    public int viewID
    {
        get
        {
            Assign();
            return id;
        }
    }

    public bool isSceneView
    {
        get
        {
            Assign();
            return sceneView;
        }
    }

    // Scene views belong to the room's master client.
    public PhotonPlayer owner
    {
        get { return isSceneView ? PhotonNetwork.masterClient : ownerPlayer; }
    }

    public int ownerId
    {
        get { return isSceneView ? 0 : ownerPlayer.ID; }
    }

    public bool isMine
    {
        get { return isSceneView ? PhotonNetwork.isMasterClient : ReferenceEquals(ownerPlayer, PhotonNetwork.player); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }

    public override string ToString()
    {
        return "View " + viewID + " on " + (gameObject != null ? gameObject.name : "-");
    }
}

public class PhotonTransformView : UnityEngine.MonoBehaviour
{
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}
