/*
 * Serializable options for graph edges: the direction an edge takes and the side of a node where
 * its anchor sits.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Nordevia.DiagSuite.Validation;


namespace Nordevia.DiagSuite.Views.Controls
{
    [Serializable]
    public enum GraphEdgeDirection
    {
        Horizontal,
        Vertical,
        Arch,
    }

    [Serializable]
    public enum GraphAnchorPosition
    {
        Left,
        Top,
        Right,
        Bottom,
    }
}
