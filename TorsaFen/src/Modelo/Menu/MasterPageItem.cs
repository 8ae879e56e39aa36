/*
 * Menu entry that pairs a title and icon with the Type it targets.
 */
using System;

namespace TorsaFen.Meta.Modelo.Menu
{
    public class MasterPageItem
    {

        public string Title { get; set; }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }

    }
}
