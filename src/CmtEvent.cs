/*
 * Declares a public class that has no members of its own.
 */
using UnityEngine;

public class CmtEvent
{
}
