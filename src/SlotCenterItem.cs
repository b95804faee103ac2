/*
 * Finds the slot symbol nearest this marker. It gathers colliders within radius, keeps those
 * tagged SlotsItem and returns the closest SlotItem by distance, or null when none lie in range.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SlotCenterItem : MonoBehaviour
{
    public float radius;

    public SlotItem GetCenterSlotItem()
    {
        SlotItem item = null;

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);

        List<SlotItem> sort = new List<SlotItem>();

        if (hitColliders.Length >= 1)
        {
            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.tag.Equals("SlotsItem"))
                {
                    sort.Add(hitCollider.GetComponent<SlotItem>());
                }
            }

            if (sort.Count >= 1)
            {
                sort = sort.OrderBy(c => Vector3.Distance(transform.position, c.transform.position)).ToList();

                item = sort[0];
            }
        }

        return item;
    }

    void OnDrawGizmos()
    {
        // Draws the search sphere in the editor, which helps when sizing radius.
        Gizmos.DrawSphere(transform.position, radius);
    }
}
