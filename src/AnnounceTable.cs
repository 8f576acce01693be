/*
 * Typed table of AnnounceRow entries, built on the generic StaticTable base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnnounceTable : StaticTable<AnnounceRow>
{
    void dummy()
    {
        Dictionary<uint, AnnounceRow> m = new Dictionary<uint, AnnounceRow>();
        m.Clear();
    }
};
