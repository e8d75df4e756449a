/*
 * Names a task list tied to a project and menu item.
 */
using System;

namespace AppLibrary.Model
{
    public class TaskList
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public int MenuItemId { get; set; }
        public String Name { get; set; }
    }
}
