/*
 * Adds only a required RectTransform to prironor.ui.CmtUIButtonAdvanced.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class CmtUIButton : prironor.ui.CmtUIButtonAdvanced
{
}
