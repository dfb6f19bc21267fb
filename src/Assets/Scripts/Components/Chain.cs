/*
 * At Start the chain builds linksCount links, each hinged to anchor A or to the link before it,
 * and the last one also hinged to anchor B when that is set. Each frame, Update adds coil speed
 * times frame time to a running total for each end. Coil turns every full linkWidth of that total
 * into one link removed or added at that end and keeps the remainder. Coil and AddLink end in
 * Connect, which rewires the joints from the list order; RemoveLink, the callback each link holds,
 * only frees the link below.
 */
using System.Collections.Generic;
using UnityEngine;

// A chain of links hung between anchor A and anchor B by hinge joints. Each end can snap off or coil:
// a positive coil speed winds links in at that end, a negative one lets links out.
public class Chain : MonoBehaviour
{
    public Link linkPrefab;
    public Rigidbody2D anchorA;
    public Rigidbody2D anchorB;
    public int linksCount = 6;
    public float linkWidth = 0.5f;
    public float coilASpeed;
    public float coilBSpeed;

    public List<LinkInfo> links = new List<LinkInfo>();

    private float coiledA;
    private float coiledB;

    void Start()
    {
        for (int i = 0; i < linksCount; ++i)
        {
            AddLink(links.Count);
        }
    }

    void Update()
    {
        coiledA = Coil(coiledA + coilASpeed * Time.deltaTime, true);
        coiledB = Coil(coiledB + coilBSpeed * Time.deltaTime, false);
    }

    float Coil(float _coiled, bool _endA)
    {
        // With linkWidth 0.5, a stored 0.4 plus 0.2 this frame gives 0.6, so one link goes and 0.1
        // is kept; removal stops once one link is left, though the total keeps growing.
        while (_coiled >= linkWidth && links.Count > 1)
        {
            _coiled -= linkWidth;
            LinkInfo _info = links[_endA ? 0 : links.Count - 1];
            links.Remove(_info);
            _info.obj.GetComponent<Link>().removeMeFromList = null;
            Destroy(_info.obj);
            Connect();
        }
        // With linkWidth 0.5, a total of -0.6 adds one link at this end and keeps -0.1; adding has
        // no upper limit.
        while (_coiled <= -linkWidth)
        {
            _coiled += linkWidth;
            AddLink(_endA ? 0 : links.Count);
        }
        return _coiled;
    }

    void AddLink(int _index)
    {
        // A new link starts one linkWidth below anchor A when it goes first, otherwise below the
        // link just before its index.
        Vector3 _position = (_index == 0 ? anchorA.transform.position : links[_index - 1].obj.transform.position) + Vector3.down * linkWidth;
        Link _link = Instantiate(linkPrefab, _position, Quaternion.identity, transform);
        _link.removeMeFromList = RemoveLink;

        LinkInfo _info = new LinkInfo();
        _info.obj = _link.gameObject;
        _info.width = linkWidth;
        _info.rb2D = _link.GetComponent<Rigidbody2D>();
        _info.hingleJoint_1 = _link.GetComponent<HingeJoint2D>();
        _info.updateScaleAndScaleProps(1f, 1f);
        _info.widthHalf = _info.widthScaledHalf;
        _info.hingleJoint_1.anchor = Vector2.up * _info.widthHalf;
        links.Insert(_index, _info);
        Connect();
    }

    // Each attached link hangs from the one before it, the first from anchor A; the last also holds anchor B.
    void Connect()
    {
        for (int i = 0; i < links.Count; ++i)
        {
            LinkInfo _info = links[i];
            // A disabled joint, from a snap or a cut, is left alone, so rewiring never reattaches
            // a freed link.
            if (_info.hingleJoint_1.enabled)
            {
                _info.hingleJoint_1.connectedBody = i == 0 ? anchorA : links[i - 1].rb2D;
                _info.hingleJoint_1.connectedAnchor = i == 0 ? Vector2.zero : Vector2.down * links[i - 1].widthHalf;
            }
            // Only the last link keeps a second joint: a link that stops being last loses it, and
            // the new last link gets one at its lower end.
            if (i < links.Count - 1 && _info.hingleJoint_2 != null)
            {
                Destroy(_info.hingleJoint_2);
                _info.hingleJoint_2 = null;
            }
        }

        LinkInfo _last = links[links.Count - 1];
        if (anchorB != null && _last.hingleJoint_2 == null)
        {
            _last.hingleJoint_2 = _last.obj.AddComponent<HingeJoint2D>();
            _last.hingleJoint_2.anchor = Vector2.down * _last.widthHalf;
            _last.hingleJoint_2.connectedBody = anchorB;
        }
    }

    public void snapOffA()
    {
        if (links.Count > 0 && links[0].hingle1_IsActiveAndConnectedTo(anchorA))
        {
            links[0].hingleJoint_1.enabled = false;
        }
    }

    public void snapOffB()
    {
        if (links.Count > 0 && links[links.Count - 1].hingle2_IsExistActiveAndConnectedTo(anchorB))
        {
            links[links.Count - 1].hingleJoint_2.enabled = false;
        }
    }

    // The link is gone: the link below it now hangs free, and the chain is cut in two.
    void RemoveLink(GameObject _link)
    {
        int _index = links.FindIndex(l => l.obj == _link);
        if (_index < 0)
        {
            return;
        }
        links.RemoveAt(_index);
        // When the last link goes, there is no link below it to free.
        if (_index < links.Count)
        {
            links[_index].hingleJoint_1.enabled = false;
        }
    }

    public static void CutMe(GameObject _link)
    {
        if (_link.GetComponent<Link>() != null)
        {
            Destroy(_link);
        }
    }
}
