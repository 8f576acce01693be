/*
 * Holds a list of ChaModelElement entries as a ScriptableObject asset.
 */
using System.Collections.Generic;

using UnityEngine;

using P31RestKit.Reports;
using P31RestKit;

using SSTools;
using RestKit;
using EldaTor;

public class ChaModelElementHolder:ScriptableObject
{
    public List<ChaModelElement> content;

}
