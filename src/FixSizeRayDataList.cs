/*
 * Keeps a RayData list at exactly the given size: it trims from the end first, so Capacity can be
 * lowered, then appends new RayData until full.
 */
using System.Collections.Generic;

class FixSizeRayDataList : List<RayData>
{
    public FixSizeRayDataList(int capacity)
        :base(capacity)
    {
        UpdateCapacity(capacity);
    }

    public void UpdateCapacity(int capacity)
    {
        while (this.Count > capacity)
            this.RemoveAt(Count-1);

        this.Capacity   = capacity;
        for (int i = this.Count; i < this.Capacity; ++i)
            this.Add(new RayData());
    }

}
