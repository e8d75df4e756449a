/*
 * A single shared instance, created on first read of Current, holds the state of one inspection:
 * the task, the equipment and equipment lists, the product browsing path, product counts and the
 * response being written. Browsing works on a stack of group ids: Reset fills the first item list,
 * SelectGroup moves into a group and caches its items, and GoBack pops back to the previous group.
 * New equipment is built lazily, sent to EquipmentService by NewEquipmentDone and then becomes the
 * current equipment. A lazily built response is saved locally, or uploaded with a local save as
 * the fallback. The action menu texts map a tapped index back to an EquipmentEvent by comparing
 * localized strings.
 */
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using Task = AppLibrary.Model.Task;

namespace AppLibrary
{
    public class InspectionViewModel
    {

        #region Fields
        /// <summary>
        /// Group ids taken as the starting groups by Reset when no root start is asked for.
        /// </summary>
        private List<int> mProductGroupIds;
        /// <summary>
        /// Product option id to count; entries whose count reaches exactly zero are removed by the
        /// On* methods.
        /// </summary>
        private Dictionary<int, double> mProductCounts;
        /// <summary>
        /// Browsing path of product group ids; the top is the group entered most recently, and no
        /// id is pushed twice.
        /// </summary>
        private Stack<int> mGroupIds;
        /// <summary>
        /// Response being written; null means the next read of CurrentResponse builds a fresh one.
        /// </summary>
        private TaskEquipmentResponse mResponse;
        private List<EquipmentList> mEquipmentLists;
        private Equipment mEquipment;
        /// <summary>
        /// Cache of built item lists per group id, filled by SelectGroup and read before any
        /// lookup.
        /// </summary>
        private Dictionary<int, List<ProductItem>> _productItems;
        private int mProductGroupId;
        private static InspectionViewModel cCurrentInstance;
        #endregion


        #region Properties

        public List<int> ProductGroupIds
        { 
            get => mProductGroupIds ?? (mProductGroupIds = new List<int>());
        }

        public Dictionary<int, double> ProductCounts 
        { 
            get => mProductCounts ?? (mProductCounts = new Dictionary<int, double>());
        }

        public SaveMode CurrentSaveMode { get; set; }

        public string CurrentRemark { get; set; }

        public int ReplaceId { get; set; }

        public bool NeedsReload { get; set; }

        /// <summary>
        /// GoBack pops one entry and then peeks the next, so it needs this to be at least 2.
        /// </summary>
        public int GroupIdCount => mGroupIds.Count;

        public Product StartOutProduct { get; set; }

        /// <summary>
        /// Checks SelectedEquipment when CurrentEquipment is null; true once any combined response
        /// carries CurrentTask's id. CurrentTask must be set.
        /// </summary>
        public bool HasBeenInspected => CurrentEquipment == null ?
                System.Linq.Enumerable.FirstOrDefault(SelectedEquipment.CombinedTaskEquipmentResponses, x=>x.TaskId==CurrentTask.Id) != null :
            System.Linq.Enumerable.FirstOrDefault(CurrentEquipment.CombinedTaskEquipmentResponses, x=>x.TaskId==CurrentTask.Id) != null;

        public bool IsGlobal { get; set; }

        /// <summary>
        /// TEXT
        /// </summary>
        public string TextTitle => TextManager.Current.Get("App.Inspection", "Title");

        public string TextCommentOnDeletion => TextManager.Current.Get("App.Inspection", "CommentHint");

        public string TextRemark => TextManager.Current.Get("App.Inspection", "TitleNote");

        /// <summary>
        /// TEXT
        /// </summary>
        public string TextWriteAValue => TextManager.Current.Get("App.Inspection", "WriteAValue");

        /// <summary>
        /// TEXT
        /// </summary>
        public string TextName => TextManager.Current.Get("App.Inspection", "Name");

        /// <summary>
        /// TEXT
        /// </summary>
        public string TextSelectFromList => TextManager.Current.Get("App.Inspection", "SelectFromList");

        /// <summary>
        /// TEXT
        /// </summary>
        public string TextOther => TextManager.Current.Get("App.Inspection", "Other");

        /// <summary>
        /// TEXT
        /// </summary>
        public string TextSelectedValue => TextManager.Current.Get("App.Inspection", "SelectedValue");

        public string TextSelectedProduct => TextManager.Current.Get("App.Inspection", "SelectedProduct");

        public string TextDeleteEquipment => TextManager.Current.Get("App.Inspection", "DeleteEquipment");
        
        public string TextHistory => TextManager.Current.Get("App.Inspection", "History");
        
        public string TextShowAddress => TextManager.Current.Get("App.Inspection", "ShowProjectAddress");

        public string TextHideAddress => TextManager.Current.Get("App.Inspection", "HideProjectAddress");
        
        public string TextTitleRemarks => TextManager.Current.Get("App.Inspection", "TitleRemarks");
        
        public string TextTitleNote => TextManager.Current.Get("App.Inspection", "TitleNote");
        
        public string TextSureToDelete => TextManager.Current.Get("App.EquipmentAdministration", "AlertSureToDeleteEquipment");

        /// <summary>
        /// The menu depends on whether the task already has a response for this equipment. Before a
        /// response there are five entries; after it there are three. The position of each text
        /// matters, because SelectEquipmentFeature reads the text at the tapped index.
        /// </summary>
        public string[] InspectionButtonTexts
        {
            get
            {
                // Same test as HasBeenInspected, negated: true when no combined response has
                // CurrentTask's id.
                if (CurrentEquipment == null
                        ? System.Linq.Enumerable.FirstOrDefault(SelectedEquipment.CombinedTaskEquipmentResponses, x => x.TaskId == CurrentTask.Id) ==
                          null
                        : System.Linq.Enumerable.FirstOrDefault(CurrentEquipment.CombinedTaskEquipmentResponses, x => x.TaskId == CurrentTask.Id) == null)
                {
                    return new[]
                    {
                        TextManager.Current.Get("App.Inspection", "StartInspection"),//0

                        TextManager.Current.Get("App.Inspection", "SkipInspection"),
                        TextManager.Current.Get("App.Inspection", "SeeHistory"),
                        TextManager.Current.Get("App.Inspection", "EditEquipment"),
                        TextManager.Current.Get("App.Inspection", "Delete"),

                    };
                    
                }
                
                return new[]
                {
                    TextManager.Current.Get("App.Inspection", "SeeHistory"),
                    TextManager.Current.Get("App.Inspection", "EditEquipment"),
                    TextManager.Current.Get("App.Inspection", "Delete"),

                };
            }
        }

        /// <summary>
        /// Unlike InspectionButtonTexts, this reads only CurrentEquipment, with no
        /// SelectedEquipment fallback, so CurrentEquipment must be set.
        /// </summary>
        public string[] NoHistoryInspectionButtonTexts
        {
            get
            {

                if (System.Linq.Enumerable.FirstOrDefault(CurrentEquipment.CombinedTaskEquipmentResponses, x => x.TaskId == CurrentTask.Id) == null)
                {
                    return new[]
                    {
                        TextManager.Current.Get("App.Inspection", "StartInspection"),//0

                        TextManager.Current.Get("App.Inspection", "SkipInspection"),
                        TextManager.Current.Get("App.Inspection", "EditEquipment"),
                        TextManager.Current.Get("App.Inspection", "Delete"),

                    };
                }

                return new[]
                {
                    TextManager.Current.Get("App.Inspection", "Delete"),
                };
            }
        }

        /// <summary>
        /// Picks the menu that NoHistory selects and maps the entry's text back to an event.
        /// Example: without a response, index 2 gives "SeeHistory", so ViewHistory; with a
        /// response, index 2 gives "Delete". An index outside the menu, or an unmatched text, gives
        /// None.
        /// </summary>
        public EquipmentEvent SelectEquipmentFeature(int index)
        {
            if (index >= 0 && index < (NoHistory ? NoHistoryInspectionButtonTexts.Length : InspectionButtonTexts.Length))
            {
                var txt = NoHistory ? NoHistoryInspectionButtonTexts[index] : InspectionButtonTexts[index];
                // Texts are compared in a fixed order (StartInspection, EditEquipment,
                // SkipInspection, SeeHistory, Delete), so if two keys translate to the same
                // string, the earlier event wins.
                if (txt.Equals(TextManager.Current.Get("App.Inspection", "StartInspection")))
                {
                    return EquipmentEvent.StartInspection;
                }
                if (txt.Equals(TextManager.Current.Get("App.Inspection", "EditEquipment")))
                {
                    return EquipmentEvent.Edit;
                }
                if (txt.Equals(TextManager.Current.Get("App.Inspection", "SkipInspection")))
                {
                    return EquipmentEvent.Skip;
                }
                if (txt.Equals(TextManager.Current.Get("App.Inspection", "SeeHistory")))
                {
                    return EquipmentEvent.ViewHistory;
                }
                if (txt.Equals(TextManager.Current.Get("App.Inspection", "Delete")))
                {
                    return EquipmentEvent.Delete;
                }
            }

            return EquipmentEvent.None;
        }

        /// <summary>
        /// True when the current equipment has no combined responses at all; CurrentEquipment must
        /// not be null.
        /// </summary>
        public bool NoHistory => CurrentEquipment.CombinedTaskEquipmentResponses.Count == 0;

        public EquipmentField CurrentField { get; set; }

        public int CurrentSection { get; set; }

        public int CurrentRow { get; set; }

        public Task CurrentTask { get; set; }

        /// <summary>
        /// Built on first read from CurrentTask (0 if none), CurrentEquipment's id or
        /// CurrentEquipmentId, and the remark at that moment. Later changes to those values reach
        /// it only when the save methods overwrite Note and EquipmentId.
        /// </summary>
        public TaskEquipmentResponse CurrentResponse => mResponse ?? (mResponse = new TaskEquipmentResponse
        {
            Created = System.DateTime.Now,
            TaskId = CurrentTask?.Id ?? 0,
            EquipmentId = CurrentEquipment?.Id ?? CurrentEquipmentId,
            Note = CurrentRemark
        });

        public Dictionary<int, string> OtherValues { get; set; }

        public List<EquipmentList> EquipmentLists 
        { 
            get => mEquipmentLists ?? (mEquipmentLists = new List<EquipmentList>());
            set => mEquipmentLists = value;
        }

        public EquipmentList SelectedEquipmentList { get; set; }



        /// <summary>
        /// The list whose id matches the current task's EquipmentListId, or null if none matches;
        /// CurrentTask must be set.
        /// </summary>
        public EquipmentList CurrentEquipmentList => System.Linq.Enumerable.FirstOrDefault(EquipmentLists, x => x.Id == CurrentTask.EquipmentListId);

        public int CurrentEquipmentId { get; set; }



        /// <summary>
        /// Reads through the shared Current instance, which is the only instance because the
        /// constructor is private. It needs a list that matches the task.
        /// </summary>
        public bool HasEquipment => Current.CurrentEquipmentList.Equipment.Count != 0;

        public Equipment CurrentEquipment { get; set; }

        public Equipment SelectedEquipment { get; set; }

        public List<TaskEquipmentResponse> CurrentResponses
        {
            // Same fallback as HasBeenInspected: SelectedEquipment is used only when
            // CurrentEquipment is null.
            get => CurrentEquipment != null ? CurrentEquipment.CombinedTaskEquipmentResponses : SelectedEquipment.CombinedTaskEquipmentResponses;
        }

        public Equipment NewEquipment
        {
            // Built once from CurrentProduct and kept until set to null, which NewEquipmentDone
            // does so the next read starts fresh.
            get
            {
                if (mEquipment != null) return mEquipment;
                mEquipment = new Equipment();
                if (CurrentProduct != null)
                {
                    mEquipment.ProductId = CurrentProduct.Id;
                    mEquipment.Name = CurrentProduct.Name;
                }
                mEquipment.TaskEquipmentResponses = new List<TaskEquipmentResponse>();
                mEquipment.FieldValues = new List<EquipmentFieldValue>();
                
                return mEquipment;
            }
            set => mEquipment = value;
        }

        public int CurrentFieldListId { get; set; }

        /// <summary>
        /// TEXT
        /// </summary>
        public string ProductTitle => CurrentProduct == null ? "" : CurrentProduct.Name;



        public EquipmentFieldList CurrentEquipmentFieldList { get; set; }

        //Products

        public bool ProductIsChosen => CurrentProduct != null;

        public bool IncludeEquipmentWithoutScheme { get; set; }

        public Product CurrentProduct { get; set; }

        public List<ProductItem> CurrentProducts { get; set; }

        public Dictionary<int, List<ProductItem>> ProductItems
        {
            get => _productItems ?? (_productItems = new Dictionary<int, List<ProductItem>>());
            set => _productItems = value;
        }

        /// <summary>
        /// Setting an id that is already anywhere on the stack changes the current id but pushes
        /// nothing. Example: stack [0], set 5 gives [5,0]; setting 0 again leaves [5,0] with the
        /// current id 0.
        /// </summary>
        public int CurrentProductGroupId 
        {
            get => mProductGroupId;
            set
            {
                if (!mGroupIds.Contains(value))
                {
                    mGroupIds.Push(value);
                }
                mProductGroupId = value;
            }
        }

        public string SelectedWord { get; set; }
        
        public List<string> DictionaryStrings { get; set; }

        /// <summary>
        /// Created lazily on first access and then shared by every caller.
        /// </summary>
        public static InspectionViewModel Current => cCurrentInstance ?? (cCurrentInstance = new InspectionViewModel());
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so Current is the only way to get an instance.
        /// </summary>
        private InspectionViewModel()
        {
            CurrentRemark = "";
            mGroupIds = new Stack<int>();
            OtherValues = new Dictionary<int, string>();
        }
        #endregion

        #region Model methods

        /// <summary>
        /// Chooses the next equipment from the currentequipmentlist
        /// </summary>
        /// <returns>If there was a next equipment</returns>
        public bool NextEquipment()
        {
            // IndexOf gives -1 when CurrentEquipment is not in the list, so i becomes 0 and the
            // first equipment is chosen. Example: three items with the current one at index 2
            // gives i = 3, so false is returned and nothing changes.
            var i = CurrentEquipmentList.Equipment.IndexOf(CurrentEquipment) + 1;
            if (i >= CurrentEquipmentList.Equipment.Count) return false;
            var eq = CurrentEquipmentList.Equipment[i];
            CurrentEquipment = eq;
            return true;
        }

        /// <summary>
        /// Resets the inspection for a new inspectationresponse
        /// </summary>
        /// <returns></returns>
        public bool Reset(bool fromRoot = false)
        {
            // Builds the first item list in one of three ways: from the root, from
            // ProductGroupIds, or from StartOutProduct's groups. Products pass the filter if they
            // are not dummies; unless IncludeEquipmentWithoutScheme is set, they also need a
            // Scheme. The ProductItems cache is neither read nor filled here.
            List<ProductItem> items =  new List<ProductItem>();

            // Cleared first, so the CurrentProductGroupId set in each branch leaves exactly one
            // entry on the stack.
            ClearStack();
            if (fromRoot) 
            {
                items.AddRange(ProductManager.Current.GetProductsInGroup(0).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));
                items.AddRange(ProductManager.Current.GetProductGroups(0).Select(x => new ProductItem { Group = x }));
                CurrentProductGroupId = 0;
            }
            else if (ProductGroupIds.Count != 0)
            {
                var tmp = new List<ProductGroup>();
                foreach (var t in ProductGroupIds)
                {
                    tmp.Add(ProductManager.Current.GetGroup(t));
                }
                // False is returned only from this branch, when no first group can be resolved.
                if (tmp.Count == 0) return false;
                // The first listed group becomes the current group; the other listed groups are
                // shown as items beside its subgroups and products.
                var group = tmp.FirstOrDefault();
                if (group == null) return false;
                tmp.Remove(tmp.FirstOrDefault());
                CurrentProductGroupId = group.Id;
                items.AddRange(tmp.Select(x => new ProductItem { Group = x }));
                items.AddRange(ProductManager.Current.GetProductGroups(group.Id).Select(x => new ProductItem { Group = x }));
                items.AddRange(ProductManager.Current.GetProductsInGroup(group.Id).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));
            }
            else
            {
                // Only this branch sets the field list, taking it from StartOutProduct (id 0 when
                // there is none).
                CurrentEquipmentFieldList = ProductManager.Current.GetFieldList(StartOutProduct?.EquipmentFieldListId ?? 0);
                // With a null StartOutProduct the left side compares null with 0, which is false,
                // so the null check on the right decides.
                if (StartOutProduct?.ProductGroupIds.Count == 0 || StartOutProduct == null)
                {
                    items.AddRange(ProductManager.Current.GetProductsInGroup(0).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));
                    items.AddRange(ProductManager.Current.GetProductGroups(0).Select(x => new ProductItem { Group = x }));
                    CurrentProductGroupId = 0;
                }
                else if (StartOutProduct?.ProductGroupIds.Count == 1)
                {
                    items.AddRange(ProductManager.Current.GetProductsInGroup(StartOutProduct.ProductGroupIds[0]).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));
                    items.AddRange(ProductManager.Current.GetProductGroups(StartOutProduct.ProductGroupIds[0]).Select(x => new ProductItem { Group = x }));
                    CurrentProductGroupId = StartOutProduct.ProductGroupIds[0];
                }
                else
                {
                    
                    // For several groups, each group and then its subgroups are collected in
                    // order. Example: groups [3,7] give [g3, subgroups of 3, g7, subgroups of 7].
                    // g3 becomes current, the rest are shown, and only g3's products are added.
                    var tmp = new List<ProductGroup>();
                    foreach (var t in StartOutProduct.ProductGroupIds)
                    {
                        tmp.Add(ProductManager.Current.GetGroup(t));
                        tmp.AddRange(ProductManager.Current.GetProductGroups(t));
                    }
                    var group = tmp.FirstOrDefault();
                    tmp.Remove(tmp.FirstOrDefault());
                    CurrentProductGroupId = group.Id;
                    items.AddRange(tmp.Select(x => new ProductItem { Group = x }));
                    items.AddRange(ProductManager.Current.GetProductsInGroup(group.Id).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));

                }

                
            }
            // Empty groups are dropped here, and groups are placed before products.
            CurrentProducts = GetNonEmpty(items);

            return true;
        }

        /// <summary>
        /// Select a group from the list
        /// </summary>
        /// <param name="groupId">The id of group</param>
        /// <param name="pushToQueue">Controls if the group is added to the stack</param>
        public void SelectGroup(int groupId, bool pushToQueue = true)
        {
            // GoBack passes false, so returning to a group does not touch the stack or the current
            // id.
            if (pushToQueue)
            {
                CurrentProductGroupId = groupId;
            }

            // A cached list is reused as is, even if CurrentProduct or StartOutProduct has changed
            // since it was built.
            if (ProductItems.ContainsKey(groupId))
            {
                CurrentProducts = ProductItems[groupId];
                return;
            }

            var items = new List<ProductItem>();
            if (groupId == 0)
            {
                // Group 0 shows the root products and groups when there is no product, or when the
                // chosen product (CurrentProduct first, else StartOutProduct) has no groups.
                // Otherwise it lists only the subgroups of that product's groups.
                if ((CurrentProduct == null && StartOutProduct == null) || (CurrentProduct != null ? CurrentProduct.ProductGroupIds.Count == 0 : StartOutProduct.ProductGroupIds.Count == 0))
                {
                    items.AddRange(ProductManager.Current.GetProductsInGroup(0).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));
                    items.AddRange(ProductManager.Current.GetProductGroups(0).Select(x => new ProductItem { Group = x }));
                }
                else
                {
                    foreach (var t in CurrentProduct == null ? StartOutProduct.ProductGroupIds : CurrentProduct.ProductGroupIds)
                    {
                        items.AddRange(ProductManager.Current.GetProductGroups(t).Select(x => new ProductItem { Group = x }));
                    }
                }
            }
           
            else
            {
                items.AddRange(ProductManager.Current.GetProductsInGroup(groupId).Where(x => IncludeEquipmentWithoutScheme ? !x.IsDummy : !x.IsDummy && x.Scheme != null).Select(x => new ProductItem { Product = x }));
                items.AddRange(ProductManager.Current.GetProductGroups(groupId).Select(x => new ProductItem { Group = x }));
            }

            CurrentProducts = GetNonEmpty(items);
            // The ContainsKey return above keeps this Add from meeting a duplicate key.
            ProductItems.Add(groupId, CurrentProducts);
        }

        /// <summary>
        /// Gets the non-empty groups from the items
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private List<ProductItem> GetNonEmpty(List<ProductItem> items)
        {
            // Groups come first and are kept only if GroupHasProducts says so; all products follow
            // in their original order. Example: [P1, G2 (empty), G3] gives [G3, P1].
            var result = new List<ProductItem>();

            foreach (var x in items.Where(p=>p.IsGroup))
            {
                if (ProductManager.Current.GroupHasProducts(x.Group.Id))
                {
                    result.Add(x);
                }
            }
            result.AddRange(items.Where(p=>!p.IsGroup));

            return result;
        }

        /// <summary>
        /// Steps back one step in the productstack
        /// </summary>
        public void GoBack()
        {
            // Drops the current group and shows the one below it without pushing.
            // CurrentProductGroupId keeps the popped value. With one entry left, Peek throws
            // InvalidOperationException on the now-empty stack.
            mGroupIds.Pop();

            var id = mGroupIds.Peek();
            SelectGroup(id, false);
        }

        /// <summary>
        /// Clears the position stack
        /// </summary>
        public void ClearStack()
        {
            mGroupIds.Clear();
        }
        
        /// <summary>
        /// Ends the construction of a new equipment, and saves it.
        /// </summary>
        /// <returns>The asynctask.</returns>
        public async System.Threading.Tasks.Task<Result<int>> NewEquipmentDone(int replaceId = 0)
        {
            // Removing CurrentEquipment and then adding NewEquipment swaps the new equipment into
            // the displayed list in place of the one it replaces.
            if (CurrentEquipmentList != null)
            {
                CurrentEquipmentList.Equipment.Remove(CurrentEquipment);
            }

            // CurrentProduct must be set.
            NewEquipment.ProductId = CurrentProduct.Id;
            // The list id falls back from the selected list, to the task's list, to the first list
            // of the selected master project, and otherwise stays 0.
            NewEquipment.EquipmentListId = SelectedEquipmentList?.Id ?? (CurrentTask?.EquipmentListId ?? 0);
            if (NewEquipment.EquipmentListId == 0 && NewDesign.ProjectModel.Current.SelectedMasterProject != null)
            {
                NewEquipment.EquipmentListId = NewDesign.ProjectModel.Current.SelectedMasterProject.EquipmentLists?.FirstOrDefault()?.Id ?? 0; 
            }

            if (CurrentEquipmentList != null)
            {
                CurrentEquipmentList.Equipment.Add(NewEquipment);
            }
            
            var created = NewEquipment;
            // replaceId is forwarded only when there is a current equipment to replace; otherwise
            // 0 is sent.
            var result = await EquipmentService.Current.CreateEquipment(created, CurrentEquipment == null ? 0 : replaceId);

            // Cleared so the next NewEquipment read builds a new object; the saved one then
            // becomes both current and selected.
            NewEquipment = null;
            created.Id = result.Data;
            CurrentEquipment = created;
            SelectedEquipment = CurrentEquipment;


            return result;
        }

        public void SaveTaskEquipmentResponse()
        {
            // The timestamp, note, user and equipment id are stamped at save time, overriding what
            // CurrentResponse captured when it was built.
            CurrentResponse.Created = System.DateTime.Now;
            CurrentResponse.Note = CurrentRemark;
            CurrentResponse.CreatedBy = LoginHelper.Current.User.Name;
            CurrentResponse.EquipmentId = CurrentEquipment!= null? CurrentEquipment.Id : SelectedEquipment != null? SelectedEquipment.Id : CurrentEquipmentId;
            // Deleting before saving replaces any stored copy of this response instead of adding a
            // second one.
            ProductManager.Current.DeleteTaskEquipmentResponse(CurrentResponse);
            ProductManager.Current.SaveTaskEquipmentResponse(CurrentResponse);
            // Resets the per-response state so the next CurrentResponse read builds a new
            // response.
            CurrentEquipmentId = 0;
            mResponse = null;
            CurrentSaveMode = SaveMode.None;
        }

        public async System.Threading.Tasks.Task SaveTaskEquipmentResponseOnline()
        {
            // Unlike the local save, Created keeps the time from when the response was first
            // built.
            CurrentResponse.Note = CurrentRemark;
            CurrentResponse.CreatedBy = LoginHelper.Current.User.Name;
            CurrentResponse.EquipmentId = CurrentEquipment != null ? CurrentEquipment.Id : SelectedEquipment != null ? SelectedEquipment.Id : CurrentEquipmentId;
            var uploadResult = await EquipmentService.Current.CreateTaskEquipmentResponse(CurrentResponse);
            // A refused upload keeps the response on the device, where the sync uploads it later.
            if (!uploadResult.Success)
            {
                SaveTaskEquipmentResponse();
                return;
            }
            // After a good upload the local copy is marked uploaded and updated, then deleted on a
            // background thread, and the list is refreshed from the server. mResponse is cleared
            // only after that, so all of these steps act on the same response.
            CurrentResponse.IsUploaded = true;
            ProductManager.Current.UpdateTaskEquipmentResponse(CurrentResponse);
            ProductManager.Current.UpdateAllTaskEquipmentResponses(CurrentResponse);
            await System.Threading.Tasks.Task.Run(() => 
            {
                ProductManager.Current.DeleteTaskEquipmentResponse(CurrentResponse);
            });

            await UpdateFromOnline();


            mResponse = null;
            CurrentSaveMode = SaveMode.None;

        }

        public void UpdateTaskEquipmentResponse()
        {
            // Uses the field directly, so CurrentResponse must have been read before; there is no
            // SelectedEquipment fallback here.
            mResponse.EquipmentId = CurrentEquipment != null ? CurrentEquipment.Id : CurrentEquipmentId;
            ProductManager.Current.UpdateTaskEquipmentResponse(CurrentResponse);
        }

        public async System.Threading.Tasks.Task UpdateFromOnline()
        {            
            // A failed call leaves the list's equipment unchanged.
            if (CurrentEquipmentList != null)
            {
                var result = await EquipmentService.Current.GetEquipmentFromListId(CurrentEquipmentList.Id);
                if (result.Success)
                {
                    CurrentEquipmentList.Equipment = result.Data;
                }
            }
        }

        public async System.Threading.Tasks.Task UpdateFromLocal(int taskId)
        {
            var eqInsp = new EquipmentAndInspections();
            eqInsp = await Current.GetEquipmentAndInspectionsOffline(taskId);
            // Cleared before loading, so with no stored equipment EquipmentLists stays empty and
            // CurrentEquipmentList returns null.
            Current.EquipmentLists = new List<EquipmentList>();

            if(eqInsp != null && eqInsp.Equipment.Count > 0)
            {
                var eqList = new EquipmentList
                {
                    Equipment = new List<Equipment>(),
                };
                // Each equipment gets a one-element inspection list holding its first matching
                // inspection, or null if none matches. The equipment objects are changed in place
                // and are the same ones placed in the new list.
                foreach (var eq in eqInsp.Equipment)
                {
                    var tmp = eq;
                    var item = tmp;

                    var eqInspList = new List<EquipmentInspection>();
                    eqInspList.Add(eqInsp.EquipmentInspections.FirstOrDefault(x => x.EquipmentId == tmp.Id));
                    item.EquipmentInspections = eqInspList;

                    eqList.Equipment.Add(tmp);
                }
                // All loaded equipment goes into one list, keyed by the task's list id (0 without
                // a task).
                Current.EquipmentLists = new List<EquipmentList> { new EquipmentList { Id = CurrentTask?.EquipmentListId ?? 0, Equipment = eqInsp.Equipment } };
            }
        }

        /// <summary>
        /// Gets the equipment of an equipment list.
        /// </summary>
        /// <returns>The task.</returns>
        /// <param name="listId">List identifier.</param>
        public async System.Threading.Tasks.Task<Result<List<Equipment>>> GetEquipmentListFromId(int listId)
        {
            return await EquipmentService.Current.GetEquipmentFromListId(listId);
        }

        /// <summary>
        /// Gets the equipment and inspections of a task.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<EquipmentAndInspections> GetEquipmentAndInspections(int taskId)
        {
            return await EquipmentService.Current.GetEquipmentAndInspections(taskId);
        }

        /// <summary>
        /// Gets offline
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<EquipmentAndInspections> GetEquipmentAndInspectionsOffline(int taskId)
        {
            var eqList = new List<Equipment>();
            var equipmentIds = new List<int>();
            var result = new EquipmentAndInspections()
            {
                Equipment = new List<Equipment>(),
                EquipmentInspections = new List<EquipmentInspection>()
            };
            var tmp = ProductManager.Current.GetStorageEqTaskEvent(taskId);
            // InspectionList holds comma-separated ids, such as "12,15" giving [12, 15]. A part
            // that is not an integer makes int.Parse throw FormatException. With no stored event,
            // the empty result is returned.
            if (tmp != null && !string.IsNullOrWhiteSpace(tmp.InspectionList))
            {
                var ids = tmp.InspectionList.Split(',').Select(int.Parse).ToList();
                result.EquipmentInspections = await ProductManager.Current.GetEquipmentInspectionsFromIds(ids);
                foreach (var e in result.EquipmentInspections)
                {
                    equipmentIds.Add(e.EquipmentId);
                }

                // Equipment missing from local storage is skipped; each equipment found gets its
                // locally stored responses attached.
                foreach (var e in equipmentIds)
                {
                    var tmpEd = ProductManager.Current.GetEquipment(e);
                    if (tmpEd != null)
                    {
                        eqList.Add(tmpEd);
                    }
                }

                foreach (var e in eqList)
                {
                    e.TaskEquipmentResponses = ProductManager.Current.GetTaskEquipmentResponseForEquipment(e.Id); 
                    result.Equipment.Add(e);
                }
            }
            return result;

        }

        public async System.Threading.Tasks.Task UpdateEquipmentAndInspections(bool offline = false)
        {
            // Same shaping as UpdateFromLocal, but a null result leaves EquipmentLists untouched
            // instead of clearing it; CurrentTask must be set.
            var result = new EquipmentAndInspections();
            if (offline)
            {
                result = await GetEquipmentAndInspectionsOffline(CurrentTask.Id);
            }
            else
            {
                result = await GetEquipmentAndInspections(CurrentTask.Id);
            }
            if (result != null)
            {
                var eqList = new EquipmentList
                {
                    Equipment = new List<Equipment>(),
                };
                foreach (var eq in result.Equipment)
                {
                    var tmp = eq;
                    var item = tmp;

                    var eqInspList = new List<EquipmentInspection>();
                    eqInspList.Add(result.EquipmentInspections.FirstOrDefault(x => x.EquipmentId == tmp.Id));
                    item.EquipmentInspections = eqInspList;

                    eqList.Equipment.Add(tmp);
                }
                Current.EquipmentLists = new List<EquipmentList> { new EquipmentList { Id = CurrentTask.EquipmentListId, Equipment = result.Equipment } };
            }
        }

        /// <summary>
        /// Uploads all pending data and completes the inspection of the current task.
        /// </summary>
        /// <returns>The result of the completion</returns>
        public async System.Threading.Tasks.Task<Result<int>> CompleteInspection()
        {
            // Pending data is uploaded first, so the completion request is sent only after
            // everything stored has been pushed.
            await Helper.Current.UploadAll();
            return await EquipmentService.Current.CompleteInspection(CurrentTask.Id);
        }
        
        /// <summary>
        /// Deletes the currentequipment from the database and from the equpmentlist
        /// </summary>
        /// <param name="onDeleted">The callback to invoke when finished</param>
        public async void DeleteEquipment(string comment, OnDeleted onDeleted)
        {
            var id = CurrentEquipment != null? CurrentEquipment.Id : SelectedEquipment.Id;
            var res = await EquipmentService.Current.DeleteEquipment(id, comment);
            // The equipment is taken out of the local list whatever the service answered, and then
            // the list is refreshed from the server.
            CurrentEquipmentList.Equipment.Remove(CurrentEquipmentList.Equipment.FirstOrDefault(x => x.Id == id));
            await UpdateFromOnline();
            onDeleted(res.Success);
        }

        /// <summary>
        /// Increments the count for the responding product.
        /// </summary>
        /// <param name="id">The Id of the product option.</param>
        public void OnIncrement(int id)
        {
            // The first increment of an unknown id starts it at 1.
            if (!ProductCounts.ContainsKey(id))
            {
                ProductCounts.Add(id, 1);
            }
            else
            {
                ProductCounts[id]++;
            }
        }

        /// <summary>
        /// Decrementes the count for the responding product.
        /// </summary>
        /// <param name="id">The Id of the product option.</param>
        public void OnDecrement(int id)
        {
            // An unknown id is ignored; a count that reaches exactly 0 is removed, e.g. 1 becomes
            // 0 and the entry goes.
            if (ProductCounts.ContainsKey(id))
            {
                ProductCounts[id]--;
                if (ProductCounts[id] == 0)
                {
                    ProductCounts.Remove(id);
                }
            }
        }

        /// <summary>
        /// Sets the count for the responding product.
        /// </summary>
        /// <param name="id">The Id of the product option</param>
        /// <param name="value">The value of the </param>
        public void OnSetValue(int id, double value)
        {
            if (!ProductCounts.ContainsKey(id))
            {
                ProductCounts.Add(id, value);
            }
            else
            {
                ProductCounts[id] = value;
            }

            // Setting 0 removes the entry, so a count of zero is never stored here.
            if (ProductCounts[id] == 0)
            {
                ProductCounts.Remove(id);
            }
        }

        public void CleanUp()
        {
            // Ends the inspection by clearing the task and switching the question view model out
            // of inspection mode.
            CurrentTask = null;
            NewDesign.QuestionResponseViewModel.Current.InInspectionMode = false;
        }
        #endregion

        #region Constants

        /// <summary>
        /// Results of SelectEquipmentFeature; None stands for an out-of-range index or a text that
        /// matches no action.
        /// </summary>
        public enum EquipmentEvent
        {
            None,
            StartInspection,
            Skip,
            ViewHistory,
            Delete,
            Edit
        }

        public delegate void OnDeleted(bool result);

        #endregion
    }
}
