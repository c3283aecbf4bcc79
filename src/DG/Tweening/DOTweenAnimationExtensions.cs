/*
 * Adds a Type check that is true when a type equals a given base type or derives from it.
 */
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf(this Type t, Type tBase)
        {
            return t.IsSubclassOf(tBase) || t == tBase;
        }
    }
}
