/*
 * A popup with only the base show, hide and queue behaviour.
 */
using UnityEngine;

public class PopupBlockingOverlay : PopupBaseController
{
}
