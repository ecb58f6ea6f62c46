/*
 * Keeps one waypoint's outgoing links in an editor waypoint graph. Each link names a sibling under
 * the same parent Transform and holds a fixed-point distance measured in the XZ plane. connect and
 * connectCrossWall add a link in this direction only, and the latter marks it as crossing a stone
 * wall. disConnect and clear remove links, and clear also asks each neighbour to drop its link
 * back to this one. OnEnable and updateOnSave recompute the distances from current positions, and
 * OnDrawGizmos draws each link as a line, yellow for DirectConnected and red otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using DALRITRO.Basic.FixNum;

public class WayPointComponent : MonoBehaviour
{
    /// <summary>
    /// NonSerialized, so the material is loaded when drawing and is not saved with the object.
    /// </summary>
    [System.NonSerialized]
    protected Material LineMaterial;

    /// <summary>
    /// Links are stored by name, so each stored name must match a sibling's name for parent.Find to
    /// resolve it.
    /// </summary>
    [SerializeField]
    List<WayPointNeighbour> neighbours = new List<WayPointNeighbour>();


    public List<WayPointNeighbour> Neighbours
    {
        get
        {
            return neighbours;
        }
    }

    /// <summary>
    /// Recomputes every distance from current positions and expects each stored name to resolve to
    /// a sibling.
    /// </summary>
    public void updateOnSave()
    {
        for (int i = 0; i < this.neighbours.Count; ++i)
        {
            Transform neighbourTransform = this.gameObject.transform.parent.Find(neighbours[i].NeighbourName);
            // Height is ignored: points (0,5,0) and (3,0,4) are 5 apart.
            Vector2 v2Distance = new Vector2(neighbourTransform.position.x - this.gameObject.transform.position.x,
                neighbourTransform.position.z - this.gameObject.transform.position.z);
            this.neighbours[i].NeighbourDistance = FixHelper.Float2Fix(v2Distance.magnitude);
        }
    }

    /// <summary>
    /// Removes links in both directions: each neighbour that can be found drops its entries for
    /// this waypoint, and then this list is emptied.
    /// </summary>
    public void clear()
    {
        for (int i = 0; i < this.neighbours.Count; ++i)
        {
            Transform neighbourTransform = this.gameObject.transform.parent.Find(neighbours[i].NeighbourName);
            if (neighbourTransform != null)
            {
                WayPointComponent neighbourComponent = neighbourTransform.gameObject.GetComponent<WayPointComponent>();
                if (neighbourComponent != null)
                {
                    neighbourComponent.disConnect(this);
                }
            }
        }
        this.neighbours.Clear();

    }

    /// <summary>
    /// Returns the first link whose name matches comp2's GameObject name, or null if there is none.
    /// </summary>
    WayPointNeighbour getWayPointNeighbour(WayPointComponent comp2)
    {
        for (int i = 0; i < this.neighbours.Count; ++i)
        {
            if (this.neighbours[i].NeighbourName == comp2.gameObject.name)
            {
                return this.neighbours[i];
            }
        }
        return null;
    }

    WayPointNeighbour addWayPointNeighbour(WayPointComponent comp2)
    {
        Vector2 v2Distance = new Vector2(comp2.gameObject.transform.position.x - this.gameObject.transform.position.x,
            comp2.gameObject.transform.position.z - this.gameObject.transform.position.z);
        WayPointNeighbour pWayPointNeighbour = new WayPointNeighbour();
        pWayPointNeighbour.NeighbourName = comp2.gameObject.name;
        pWayPointNeighbour.NeighbourDistance = FixHelper.Float2Fix(v2Distance.magnitude);
        this.neighbours.Add(pWayPointNeighbour);
        return pWayPointNeighbour;
    }



    /// <summary>
    /// Adds a link only when none with that name exists, so repeated calls add no duplicates; the
    /// reverse link is not added.
    /// </summary>
    public void connect(WayPointComponent comp2)
    {
        WayPointNeighbour findneighbour = getWayPointNeighbour(comp2);
        if (findneighbour == null)
        {
            findneighbour = addWayPointNeighbour(comp2);
        }
    }
    /// <summary>
    /// 可穿越石墙，石墙指：已经走过，并且被破坏的石墙。
    /// </summary>
    /// <param name="comp2"></param>
    public void connectCrossWall(WayPointComponent comp2)
    {
        WayPointNeighbour findneighbour = getWayPointNeighbour(comp2);
        if (findneighbour == null)
        {
            findneighbour = addWayPointNeighbour(comp2);
        }
        // Sets the type even when the link already existed, which turns a plain link into a
        // wall-crossing one.
        findneighbour.WayPointNeighbourType = WayPointNeighbourType.CrossStoneWall;
    }



    /// <summary>
    /// Matches are collected first and removed afterwards, because removing inside the loop would
    /// shift indices; every entry with that name is removed.
    /// </summary>
    public void disConnect(WayPointComponent comp2)
    {
        List<WayPointNeighbour> delNeighbours = new List<WayPointNeighbour>();
        for (int i = 0; i < this.neighbours.Count; ++i)
        {
            if (this.neighbours[i].NeighbourName == comp2.gameObject.name)
            {
                delNeighbours.Add(this.neighbours[i]);
            }
        }

        for (int i = 0; i < delNeighbours.Count; ++i)
        {
            this.neighbours.Remove(delNeighbours[i]);
        }
    }


    /// <summary>
    /// Repeats updateOnSave's recomputation each time the component is enabled.
    /// </summary>
    public void OnEnable()
    {
        for (int i = 0; i < this.neighbours.Count; ++i)
        {
            Transform neighbourTransform = this.gameObject.transform.parent.Find(neighbours[i].NeighbourName);
            Vector2 v2Distance = new Vector2(neighbourTransform.position.x - this.gameObject.transform.position.x,
                neighbourTransform.position.z - this.gameObject.transform.position.z);
            this.neighbours[i].NeighbourDistance = FixHelper.Float2Fix(v2Distance.magnitude);
        }
    }


    void OnDrawGizmos()
    {
        // Loaded once from Resources and kept for later redraws.
        if (LineMaterial == null)
        {
            // 加载连线材质
            LineMaterial = Resources.Load<Material>("Materials/EditorLine");
        }
        // Immediate-mode GL: the material pass is set before Begin, and each pair of Vertex3 calls
        // makes one line, drawn at a fixed height of 0.2.
        LineMaterial.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(Color.yellow);

        for (int i = 0; i < neighbours.Count; i++)
        {
            Transform trans = this.gameObject.transform.parent.Find(neighbours[i].NeighbourName);
            // A renamed or removed neighbour is skipped, so the GL batch is still ended.
            if (trans == null)
            {
                continue;
            }

            // DirectConnected links are yellow; any other type, such as CrossStoneWall, is red.
            if (neighbours[i].WayPointNeighbourType == WayPointNeighbourType.DirectConnected)
            {
                GL.Color(Color.yellow);
            }
            else
            {
                GL.Color(Color.red);
            }
            GL.Vertex3(this.gameObject.transform.position.x, 0.2f, this.gameObject.transform.position.z);
            GL.Vertex3(trans.position.x, 0.2f, trans.position.z);
        }
        GL.End();
    }
}
