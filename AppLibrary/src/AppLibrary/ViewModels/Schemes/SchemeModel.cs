/*
 * Holds shared scheme state in one lazily created instance reached through Current. Load fetches
 * the schemes for a menu item through Helper. When folders are requested, it keeps only the
 * folders that contain some scheme, plus every ancestor of them, walked up by StoreFolders. The
 * list and current-item properties never return null: each getter creates an empty object on first
 * read if none is set, and each setter replaces the held value.
 */
using System;
using System.Collections.Generic;
using AppLibrary.Model;
using System.Linq;

namespace AppLibrary.ViewModels.Schemes
{
    public class SchemeModel
    {
        private static SchemeModel cCurrentInstance;
        private List<SchemeFolder> mFolders;
        private List<Scheme> mSchemes;
        private Scheme mCurrentScheme;
        private SchemeResponseHeader mCurrentSchemeResponseHeader;
        private List<SchemeQuestion> mCurrentSchemeQuestions;

        public SchemeResponseHeader CurrentHeader { get; set; }

        /// <summary>
        /// Starts as an empty list from the private constructor.
        /// </summary>
        public List<int> SelectedComments { get; set; }

        public static SchemeModel Current
        {
            get
            {
                // The constructor is private, so this getter is the only way to get an instance,
                // which is created on first access.
                if (cCurrentInstance == null)
                {
                	cCurrentInstance = new SchemeModel();
                }
                return cCurrentInstance;
            }
        }

        public List<SchemeFolder> Folders
        {
            get
            {
                if (mFolders == null)
                {
                	mFolders = new List<SchemeFolder>();
                }
                return mFolders;
            }
            set
            {
            	mFolders = value;
            }
        }

        public List<Scheme> Schemes
        {
            get
            {
                if (mSchemes == null)
                {
                	mSchemes = new List<Scheme>();
                }
                return mSchemes;
            }
            set
            {
            	mSchemes = value;
            }
        }

        public Scheme CurrentScheme
        {
            get
            {
                if (mCurrentScheme == null)
                {
                    mCurrentScheme = new Scheme();
                }
                return mCurrentScheme;
            }
            set
            {
                mCurrentScheme = value;
            }
        }

        public SchemeResponseHeader CurrentSchemeResponseHeader
        {
            get
            {
                if (mCurrentSchemeResponseHeader == null)
                {
                    mCurrentSchemeResponseHeader = new SchemeResponseHeader();
                }
                return mCurrentSchemeResponseHeader;
            }
            set
            {
                mCurrentSchemeResponseHeader = value;
            }
        }

        public List<SchemeQuestion> CurrentSchemeQuestions
        {
            get
            {
                if (mCurrentSchemeQuestions == null)
                {
                    mCurrentSchemeQuestions = new List<SchemeQuestion>();
                }
                return mCurrentSchemeQuestions;
            }
            set
            {
                mCurrentSchemeQuestions = value;
            }
        }

        private SchemeModel()
        {
            SelectedComments = new List<int>();
        }

        public bool Load(Project project, MenuItem schemeItem, bool showSchemeFolder, out string error)
        {
            error = string.Empty;
            // Forwards the project's MasterProjectId to the overload that does the work.
            return Load(project.MasterProjectId, schemeItem, showSchemeFolder, out error);
        }

        public bool Load(int masterprojectId, MenuItem schemeItem, bool showSchemeFolder, out string error)
        {
            error = string.Empty;
            // Starts as a successful empty result, so when folders are not requested the check
            // below depends only on the scheme call.
            var folderResult = new Result { Success = true, Data = new List<SchemeFolder>() };
            if (showSchemeFolder)
                folderResult = Helper.Current.SchemeFoldersGet();
            // Schemes are fetched by the menu item's id.
            var schemeResult= Helper.Current.SchemeByProjectIdGet(schemeItem.Id);
            if (schemeResult.Success && folderResult.Success)
            {
                var folderList = (List<SchemeFolder>)folderResult.Data;
                // Folders is cleared on every successful load, so folders from an earlier load do
                // not remain.
                Folders = new List<SchemeFolder>();
                Schemes = (List<Scheme>)schemeResult.Data;
                if (showSchemeFolder && folderList.Count > 0)
                {
                    // Collects each folder id that some scheme references, with duplicates
                    // removed.
                    var folderIds = Schemes.SelectMany(x => x.SchemeFolderIds).Distinct();
                    var folders = folderList.Where(x=> folderIds.Contains(x.Id));
                    foreach (var folder in folders)
                    {
                        if (!Folders.Contains(folder))
                            Folders.Add(folder);
                        // Parents of a nested folder are added too, so the tree can be drawn from
                        // the root. For example, a scheme in folder 7 whose parent is 3, where 3
                        // has ParentId 0, gives Folders [7, 3].
                        if(folder.ParentId>0) { 
                            StoreFolders(folder.ParentId, folderList);
                        }
                    }
                }

                return true;
            }
            // On failure Folders and Schemes keep their earlier values, and error carries the
            // scheme result's message.
            error = schemeResult.Message;
            return false;
        }

        void StoreFolders(int parentId, List<SchemeFolder> folderList) {
            var folder= folderList.FirstOrDefault(x => parentId == x.Id);
            // Stops when the folder is already stored, which also ends the walk once it reaches a
            // chain added earlier.
            if (Folders.Contains(folder))
                return;
            Folders.Add(folder);
            // Recursion ends at a folder whose ParentId is 0 or less.
            if (folder.ParentId > 0)
            {
                StoreFolders(folder.ParentId, folderList);
            }
        }
    }
}
