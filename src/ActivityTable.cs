/*
 * Typed table of ActivityRow entries, built on the generic StaticTable base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityTable : StaticTable<ActivityRow>
{
    void dummy()
    {
        Dictionary<uint, ActivityRow> m = new Dictionary<uint, ActivityRow>();
        m.Clear();
    }
};
