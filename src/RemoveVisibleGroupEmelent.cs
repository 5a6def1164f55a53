/*
 * Every frame, removes from target.datas the first entry equal to the first object of this
 * GameObject's VisibleGroup.
 */
using UnityEngine;

public class RemoveVisibleGroupEmelent : MonoBehaviour
{
    private VisibleGroup mine;
    public VisibleGroup target;
    // Use this for initialization
    void Start()
    {
        mine = GetComponent<VisibleGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mine == null) return;
        if (target.datas == null) return;
        if(target.datas.Count <= 0) return;
        GameObject mine_first = mine.objs[0];
        int index = -1;
        for(int ii = 0 ;ii != target.datas.Count; ++ii)
        {
            if(target.datas [ii] == mine_first)
            {
                index = ii;
                break;
            }
        }
        // Only one match is removed per frame, so duplicates are removed over the following
        // frames.
        if(index != -1)
        {
            target.datas.RemoveAt(index);
        }
    }
}
