/*
 * A serializable pair of colours for one tile and its arrow.
 */
using System;
using UnityEngine;

namespace EvraVia.Models
{
    [Serializable]
    public struct Tint
    {
        public Color tileColor;
        public Color arrowColor;
    }
}
