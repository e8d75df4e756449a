// Stand-in for the company's web API: the project list, one level of the project tree at a time
// (ProjectModel.Load stores it with ProjectManager.ProjectStructureSave).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        /// <summary>
        /// Data is {Projects, ProjectFolders} under parentId: at the top (0) the folders there and
        /// every top project (those in folders too, the folders' ProjectIds link them); in a folder
        /// (negative id) its sub-folders and its projects; in a project its sub-projects. Only the
        /// projects the user sees are listed.
        /// </summary>
        private JObject Project_GetProjectStructure(Call c)
        {
            int parentId = c.Int("parentId");
            var visible = Projects(c.User).ToList();
            var folder = parentId < 0 ? Find("ProjectFolders", parentId) : null;
            var projects = parentId < 0 ? visible.Where(p => Ids(folder, "ProjectIds").Contains((int)p["Id"])) : visible.Where(p => ((int?)p["ParentId"] ?? 0) == parentId);
            var folders = Items("ProjectFolders").Where(f => ((int?)f["ParentId"] ?? 0) == parentId).Select(f =>
            {
                var copy = (JObject)f.DeepClone();
                copy["ProjectIds"] = new JArray(Ids(f, "ProjectIds").Where(id => visible.Any(p => (int)p["Id"] == id)));
                return copy;
            });
            return Env(new JObject { ["Projects"] = new JArray(projects), ["ProjectFolders"] = new JArray(folders) });
        }
    }
}
