/*
 * Menu entry row with an auto-increment key, its menu and event ids, title, icon, order, color and
 * expanded state, built with Iridium.DB.Column attributes.
 */
using System;
using System.Collections.Generic;
using Norvezo.Util;
using Iridium.DB.Column;

namespace Norvezo
{
    public class MenuItem
    {
        /// <summary>
        /// Nullable int with AutoIncrement, so an item not yet stored can carry a null Id.
        /// </summary>
        [PrimaryKey(AutoIncrement = true)]
        public int? Id { get; set; }
        public int MenuId { get; set; }
        public int EventId { get; set; }
        public string MenuTitle { get; set; }
        public string MenuIconResource { get; set; }
        /// <summary>
        /// Target, Args and SubMenus are marked Ignore, so they live only in memory and are not
        /// stored as columns.
        /// </summary>
        [Ignore]
        public Type Target { get; set; }
        public int Order { get; set; }
        [Ignore]
        public Object[] Args { get; set; }
        [Ignore]
        public List<MenuItem> SubMenus { get; set; }
        public bool IsExpanded { get; set; }
        public string ColorResourceName { get; set; }
    }
}
