/*
 * Drives an expandable project list in which AdapterParent objects become section headers and each
 * child is either a Project or a ProjectFolder. The base ExpandableRecyclerAdapter decides which
 * rows exist and calls the parent and child create and bind methods below. Child rows get click
 * handlers once at creation; at click time the handlers read the project or folder id from
 * ItemView.Tag, set in OnBindChildViewHolder, and raise OnItemClick or OnItemLongClick. The active
 * clock-in is read once in the constructor, so a clock-in started later does not change which row
 * is marked.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Database;
using AppLibrary.Model;
using ixdaNix.Adapters.ViewHolders;
using ixdaNix.Adapters.ViewModels;
using XamDroid.ExpandableRecyclerView;
using Project = AppLibrary.Model.Project;

namespace ixdaNix.Adapters
{
    public class ProjectListAdapter : ExpandableRecyclerAdapter<SectionHeaderViewHolder, ProjectItemViewHolder>
    {
        LayoutInflater inflater;
        Context _applicationContext;

        AppLibrary.Model.TimeRegModel.ClockIn _activeClockIn;
        List<TaskStatus> _taskStatuses;

        int _padding10dp;
        int _padding16dp;
        public event System.EventHandler<int> OnItemClick;
        /// <summary>
        /// True when at least one handler is subscribed to OnItemClick.
        /// </summary>
        public bool HasItemClickEvent
        {
            get
            {
                return OnItemClick != null;
            }
        }

        public event System.EventHandler<int> OnItemLongClick;

        public ProjectListAdapter(Context context, List<IParentObject> itemList) : base(context, itemList)
        {
            inflater = LayoutInflater.From(context);
            _applicationContext = context;
            // Pixel sizes are density times the dp value plus 0.5, rounding to the nearest pixel;
            // at density 3.0 the 16 dp value becomes 48.
            var scale = context.Resources.DisplayMetrics.Density;
            _padding10dp = (int)(5 * scale + 0.5f); 
            _padding16dp = (int)(16 * scale + 0.5f);
            _activeClockIn = TimeRegHelper.Current.ClockIn;

            _taskStatuses = TaskManager.Current.TaskStatusGetAll().GetData<List<TaskStatus>>();
        }

        /// <summary>
        /// Calls the base class's three-argument overload with no view holder and false as the last
        /// argument.
        /// </summary>
        public void ExpandParent(int index)
        {
            ExpandParent(null, index, false);
        }

        /// <summary>
        /// A child that is not a Project is cast to ProjectFolder, so children must be one of these
        /// two types or the cast throws.
        /// </summary>
        public override void OnBindChildViewHolder (ProjectItemViewHolder childViewHolder, int position, object childObject)
        {
            if (childObject is Project)
            {
                var project = childObject as Project;
                // The case number prefix is written into project.Name itself, and the StartsWith
                // check keeps a rebind from adding it twice: CaseNumber "12" and Name "Roof"
                // become "[12] Roof", and the next bind leaves that unchanged. A null Name becomes
                // just "[12] ".
                if (!string.IsNullOrWhiteSpace(project.CaseNumber))
                {
                    var prefix = "[" + project.CaseNumber + "] ";
                    if (project.Name == null || !project.Name.StartsWith(prefix, System.StringComparison.Ordinal))
                    {
                        project.Name = prefix + project.Name;
                    }
                }

                childViewHolder.Txt_ProjectName.Text = project.Name;
                childViewHolder.Img_Folder.Visibility = ViewStates.Gone;
                childViewHolder.Txt_ProjectDescription.Visibility = !string.IsNullOrWhiteSpace(project.Description) ? ViewStates.Visible : ViewStates.Gone;
                childViewHolder.Txt_ProjectDescription.Text = project.Description;
                // When a description follows, the name loses its bottom padding so the two lines
                // sit together.
                if (!string.IsNullOrWhiteSpace (project.Description))
                {
                    childViewHolder.Txt_ProjectName.SetPadding(0, _padding16dp, 0, 0);
                }
                else
                {
                    childViewHolder.Txt_ProjectName.SetPadding(0, _padding16dp, 0, _padding16dp);
                }

                // Only the project whose id matches the clock-in captured at construction swaps
                // the normal accessory icon for the time registration one.
                if (_activeClockIn != null && _activeClockIn.ProjectId == project.Id)
                {
                    childViewHolder.Img_Accessory.Visibility = ViewStates.Gone;
                    childViewHolder.Img_Accessory_Timereg.Visibility = ViewStates.Visible;
                }
                else
                {
                    childViewHolder.Img_Accessory.Visibility = ViewStates.Visible;
                    childViewHolder.Img_Accessory_Timereg.Visibility = ViewStates.Gone;
                }

                // Projects and folders both store a plain id here, so the click events carry the
                // id without saying which kind of row was tapped.
                childViewHolder.ItemView.Tag = project.Id;
                SetProjectBadges(childViewHolder, project);
            }
            else
            {
                // Folders hide the description, filler and both badge containers, since
                // SetProjectBadges is not called for them.
                var projectFolder = (ProjectFolder)childObject;
                childViewHolder.Txt_ProjectName.Text = projectFolder.Name;
                childViewHolder.Txt_ProjectName.SetPadding(0, _padding16dp, 0, _padding16dp);
                childViewHolder.Img_Folder.Visibility = ViewStates.Visible;
                childViewHolder.Txt_ProjectDescription.Visibility = ViewStates.Gone;
                childViewHolder.FillerView.Visibility = ViewStates.Gone;
                childViewHolder.Container_First_Badges.Visibility = ViewStates.Gone;
                childViewHolder.Container_Second_Badges.Visibility = ViewStates.Gone;
                childViewHolder.ItemView.Tag = projectFolder.Id;
            }
        }

        /// <summary>
        /// Badges are filled in when BadgeData is present; otherwise both badge containers are
        /// hidden.
        /// </summary>
        private void SetProjectBadges(ProjectItemViewHolder viewHolder, Project project)
        {
            if (project != null && project.BadgeData != null)
            {
                viewHolder.First_Badge_Title.Text = AppLibrary.ViewModels.NewDesign.PredefinedRegistrationModel.TextTasks;
                viewHolder.Second_Badge_Title.Text = AppLibrary.ViewModels.NewDesign.PredefinedRegistrationModel.TextSchemeResponses;
                viewHolder.Second_Badge_1.Visibility = ViewStates.Gone;
                viewHolder.Second_Badge_2.Visibility = ViewStates.Gone;
                viewHolder.Second_Badge_3.Visibility = ViewStates.Gone;

                AppLibrary.Model.BadgeData badgeData = project.BadgeData;

                // Runs after the second-row badges are reset to Gone, so a recycled holder drops
                // its previous project's badges before the first-row badges are added again.
                viewHolder.ClearViews();

                if (badgeData.FilteredTaskCounts != null)
                {
                    // Each tuple holds a color hex string, a count and an optional field value: a
                    // count of 4 with field value "Open" gives a badge reading "Open 4", and an
                    // empty field value gives just "4".
                    foreach ((string, int, string) taskCount in badgeData.FilteredTaskCounts)
                    {
                        string hex = taskCount.Item1;
                        int count = taskCount.Item2;
                        string fieldValue = taskCount.Item3;

                        string text = null;
                        if (string.IsNullOrWhiteSpace(fieldValue))
                        {
                            text = $"{count}"; // Vis kun tal
                        }
                        else 
                        {
                            text = $"{fieldValue} {count}"; // Vis et felt med tal
                        }

                        viewHolder.AddBadgeView(text, hex);
                    }           
                }
                // With a null array the comparison is false, so the container is hidden for both a
                // null and an empty array.
                viewHolder.Container_First_Badges.Visibility = badgeData.FilteredTaskCounts?.Length > 0 ? ViewStates.Visible : ViewStates.Gone;

                // Each second-row badge appears only when its count is nonzero, tinted over its
                // background with SrcAtop; the first two take their color from resources and the
                // third uses a fixed RGB value.
                if (badgeData.PredefinedCheckPointsAwaiting != 0)
                {
                    var gradientDrawable = (GradientDrawable)viewHolder.Second_Badge_1.Background;
                    gradientDrawable.SetColorFilter(_applicationContext.Resources.GetColor(2131361912), PorterDuff.Mode.SrcAtop);
                    
                    viewHolder.Second_Badge_1.Text = $"{badgeData.PredefinedCheckPointsAwaiting}";
                    viewHolder.Second_Badge_1.Visibility = ViewStates.Visible;
                }
                if (badgeData.PredefinedCheckPointsOverdue != 0)
                {
                    var gradientDrawable = (GradientDrawable)viewHolder.Second_Badge_2.Background;
                    gradientDrawable.SetColorFilter(_applicationContext.Resources.GetColor(2131361913), PorterDuff.Mode.SrcAtop);
                    
                    viewHolder.Second_Badge_2.Text = $"{badgeData.PredefinedCheckPointsOverdue}";
                    viewHolder.Second_Badge_2.Visibility = ViewStates.Visible;
                }
                if (badgeData.PartialSchemeHeaders != 0)
                {
                    var gradientDrawable = (GradientDrawable)viewHolder.Second_Badge_3.Background;
                    gradientDrawable.SetColorFilter(Color.Rgb(79, 193, 233), PorterDuff.Mode.SrcAtop);

                    viewHolder.Second_Badge_3.Text = $"{badgeData.PartialSchemeHeaders}";
                    viewHolder.Second_Badge_3.Visibility = ViewStates.Visible;
                }

                // The container is hidden only when none of the three badges was turned on above.
                if (viewHolder.Second_Badge_1.Visibility == ViewStates.Gone &&
                    viewHolder.Second_Badge_2.Visibility == ViewStates.Gone &&
                    viewHolder.Second_Badge_3.Visibility == ViewStates.Gone)
                {
                    viewHolder.Container_Second_Badges.Visibility = ViewStates.Gone;
                }
                else
                {
                    viewHolder.Container_Second_Badges.Visibility = ViewStates.Visible;
                }

                // The filler is shown whenever there is a description or either badge container is
                // visible.
                viewHolder.FillerView.Visibility = (string.IsNullOrEmpty(project.Description) &&
                    viewHolder.Container_First_Badges.Visibility == ViewStates.Gone &&
                    viewHolder.Container_Second_Badges.Visibility == ViewStates.Gone) ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                viewHolder.Container_First_Badges.Visibility = ViewStates.Gone;
                viewHolder.Container_Second_Badges.Visibility = ViewStates.Gone;
                // project may be null on this path, hence the null-conditional; a null description
                // counts as empty and hides the filler.
                viewHolder.FillerView.Visibility = string.IsNullOrEmpty(project?.Description) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>
        /// The Tag must hold the int id set during binding; it is cast back on every tap.
        /// </summary>
        public void ItemClick(object sender, System.EventArgs e)
        {
            if(OnItemClick != null)
            {
                OnItemClick(sender, (int)((View)sender).Tag);
            }
        }

        public void ItemLongClick(object sender, System.EventArgs e)
        {
            if (OnItemLongClick != null)
            {
                OnItemLongClick(sender, (int)((View)sender).Tag);
            }
        }

        private class Test : Java.Lang.Object
        {             
            public int ProjectId;
            public int Type;
        }

        public override void OnBindParentViewHolder (SectionHeaderViewHolder parentViewHolder, int position, object parentObject)
        {
            // Parent objects must be AdapterParent, and the header shows only their Title.
            AdapterParent part = (AdapterParent)parentObject;
            parentViewHolder.Txt_Title.Text = part.Title;
        }

        /// <summary>
        /// Click and long-click handlers are attached once per created holder, not on each bind.
        /// </summary>
        public override ProjectItemViewHolder OnCreateChildViewHolder (ViewGroup childViewGroup)
        {
            var view = inflater.Inflate(Resource.Layout.projectlist_item, childViewGroup, false);
            var viewHolder = new ProjectItemViewHolder(view);
            viewHolder.ItemView.Click += ItemClick;
            viewHolder.ItemView.LongClick += ItemLongClick;
            return viewHolder;
        }

        public override SectionHeaderViewHolder OnCreateParentViewHolder (ViewGroup parentViewGroup)
        {
            var view = inflater.Inflate(Resource.Layout.projectsItem_section, parentViewGroup, false);
            return new SectionHeaderViewHolder(view);
        }
    }
}
