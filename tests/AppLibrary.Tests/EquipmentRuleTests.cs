/*
 * Drives the equipment administration view models the way the screens do. Each model reads its
 * input from a message that ViewModelMessageController holds for its type, so the message must be
 * sent before the model is built and initialized. A model also hands its result on as a message
 * for the next model. The tests follow a bulk move from the storage picker, through choosing a
 * status, into the scan. They then check how the scan matches codes, how loan prevention works and
 * how the inspection deadline is worked out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Model;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using Xunit;
using Task = System.Threading.Tasks.Task;
using Storage = AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.SelectEquipmentStorageViewModel;

namespace AppLibrary.Tests
{
    public class EquipmentRuleTests
    {
        /// <summary>
        /// The tests compare against these exact instances with Assert.Same, so the picker must
        /// hand on the status objects from its list, not copies of them.
        /// </summary>
        static readonly EquipmentStatus Ready = new EquipmentStatus { Id = 1, Name = "Klar" };
        static readonly EquipmentStatus Repair = new EquipmentStatus { Id = 3, Name = "Til reparation", PreventLoan = true };

        /// <summary>
        /// The second field value holds the code plus "-B", so each item can be scanned by two
        /// different codes.
        /// </summary>
        static EquipmentMinimal Item(int id, string code, EquipmentStatus status) => new EquipmentMinimal
        {
            Id = id, Name = "item " + id, Status = status, StatusId = status.Id,
            FieldValues = new List<(int, string, string, bool, bool)> { (1, "Serienummer", code, true, true), (2, "Stregkode", code + "-B", false, true) }
        };

        /// <summary>A bulk move picker one level down, as the root screen hands it on.</summary>
        static async Task<Storage> Picker(List<EquipmentStorage> storages, List<EquipmentStorage> root)
        {
            // Sends the picker's input first: bulk mode, the same list as current and root level,
            // empty project storages, the two statuses and no equipment. Initialize then reads
            // this message.
            ViewModelMessageController.ConstructMessage(typeof(Storage)).Add(Storage.IS_BULK_KEY, true).Add(Storage.MAIN_STORAGE_KEY, storages)
                .Add(Storage.PROJECT_STORAGE_KEY, new List<EquipmentStorage>()).Add(Storage.ROOT_MAIN_STORAGE_KEY, root)
                .Add(Storage.ROOT_PROJECT_STORAGE_KEY, new List<EquipmentStorage>()).Add(Storage.STATUS_LIST_KEY, new List<EquipmentStatus> { Ready, Repair })
                .Add(Storage.EQUIPMENT_KEY, new List<EquipmentMinimal>()).Send();
            var picker = new Storage();
            await picker.Initialize();
            return picker;
        }

        /// <summary>
        /// Reads the status the picker put into the message for the scan model.
        /// </summary>
        static EquipmentStatus StatusHandedToScan() => ViewModelMessageController.GetMessage(typeof(EquipmentScanViewModel)).Get<EquipmentStatus>(EquipmentScanViewModel.STATUS_KEY);

        [Fact]
        public async Task AMoveGoesDownTheTreeAndTakesTheStoragesDefaultOrOnlyStatusOrAsksForOne()
        {
            // The shelf allows statuses 1 and 3 but has 1 as its default, while storage 4 allows
            // both with no default and storage 5 allows only status 3.
            var shelf = new EquipmentStorage { Id = 2, ParentId = 1, Name = "Reol A", DefaultEquipmentStatusId = 1, StatusIds = new List<int> { 1, 3 } };
            var root = new List<EquipmentStorage>
            {
                new EquipmentStorage { Id = 1, Name = "Hovedlager", Children = new List<EquipmentStorage> { shelf }, StatusIds = new List<int> { 1 } },
                new EquipmentStorage { Id = 4, Name = "Container", StatusIds = new List<int> { 1, 3 } },
                new EquipmentStorage { Id = 5, Name = "Værksted", StatusIds = new List<int> { 3 } }
            };
            var top = await Picker(root, root);

            // Storage 1 has a child, so choosing it loads the next level instead of finishing the
            // move.
            Assert.Equal(Storage.ActionType.LoadNextStructure, await top.SelectStorageById(1));
            // The next level is a new picker that initializes from the message the previous picker
            // sent, and it lists only the shelf.
            var level = new Storage();
            await level.Initialize();
            Assert.Equal(new[] { 2 }, level.MainStorageList.Select(x => x.Id));
            // The shelf's default status decides at once, even though the shelf allows two
            // statuses.
            Assert.Equal(Storage.ActionType.GoToBulkScan, await level.SelectStorageById(2));
            Assert.Same(Ready, StatusHandedToScan());

            var picker = await Picker(root, root);
            // Storage 5 allows just one status, so that status (Repair) is taken without asking.
            Assert.Equal(Storage.ActionType.GoToBulkScan, await picker.SelectStorageById(5));
            Assert.Same(Repair, StatusHandedToScan());

            // Storage 4 has two allowed statuses and no default, so the picker asks, listing the
            // names in the order of the status list.
            Assert.Equal(Storage.ActionType.SelectStatus, await picker.SelectStorageById(4));
            Assert.Equal(new[] { "Klar", "Til reparation" }, picker.StatusOptions);
            // The index is zero-based: 2 is past the two options and gives Error, while 1 picks
            // "Til reparation", which is Repair.
            Assert.Equal(Storage.ActionType.Error, await picker.SelectStatus(2));
            Assert.Equal(Storage.ActionType.GoToBulkScan, await picker.SelectStatus(1));
            Assert.Same(Repair, StatusHandedToScan());
        }

        [Fact]
        public async Task ABulkScanTakesEachItemOnceByAnyOfItsCodesAndAStatusThatPreventsLoanStopsTheMove()
        {
            ViewModelMessageController.ConstructMessage(typeof(EquipmentScanViewModel))
                .Add(EquipmentScanViewModel.EQUIPMENT_KEY, new List<EquipmentMinimal> { Item(1, "A-1", Ready), Item(2, "A-2", Repair) }).Send();
            var scan = new EquipmentScanViewModel();
            // Initialize returns true once it has read the equipment message sent above.
            Assert.True(await scan.Initialize());

            Assert.True(scan.RegisterScan("A-1").Success);
            // Scanning the same code again is only ignored, not counted a second time.
            Assert.True(scan.RegisterScan("A-1").Ignore);
            // An item that was already taken by one code is neither accepted nor ignored when its
            // other code is scanned; the scan treats this like an unknown code.
            var byOtherCode = scan.RegisterScan("A-1-B");
            Assert.False(byOtherCode.Success || byOtherCode.Ignore);
            var unknown = scan.RegisterScan("X-9");
            Assert.False(unknown.Success || unknown.Ignore);
            // An item not yet scanned is accepted by its second code as well.
            Assert.True(scan.RegisterScan("A-2-B").Success);
            Assert.Equal(new[] { 1, 2 }, scan.ScannedEquipmentData.Select(x => x.Id));

            // Item 2 has Repair status, which has PreventLoan set, so the move stops, and only
            // that item is listed as unmoveable.
            Assert.Equal(EquipmentScanViewModel.ActionType.MovePrevented, await scan.MoveEquipment());
            Assert.Equal(new[] { 2 }, scan.UnmoveableEquipment.Select(x => x.Id));
        }

        [Fact]
        public void AnOverdueInspectionOutweighsALaterOneAndAMissingResponseMarksASubmission()
        {
            // The helper reads this static setting, so it stays set for any later code that uses
            // the helper.
            EquipmentAdministrationHelper.CurrentSettings = new EquipmentAdministrationSettings { InspectionDaysBeforeHighlight = 30 };
            // The frequency counts months. Inspection(1, 12) is due about eleven months from now,
            // while Inspection(13, 12) was due at 13 − 12 = one month ago plus a day, which has
            // already passed.
            EquipmentInspection Inspection(int monthsAgo, int frequency) => new EquipmentInspection { LastInspected = DateTime.Now.AddMonths(-monthsAgo).AddDays(1), InspectionFrequency = frequency };
            var item = new EquipmentMinimal { MissingSchemeResponseOnLogEntryId = 7, EquipmentInspections = new List<EquipmentInspection> { Inspection(1, 12), Inspection(13, 12) } };
            var none = new EquipmentMinimal { EquipmentInspections = new List<EquipmentInspection>() };
            EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(item);
            EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(none);

            // The earlier deadline wins: the overdue inspection's due date is now minus one month
            // plus one day.
            Assert.Equal(DateTime.Now.AddMonths(-1).AddDays(1).Date, EquipmentAdministrationHelper.GetLastInspectedDeadline(item).Value.Date);
            // HasSubmission comes from MissingSchemeResponseOnLogEntryId being set (7 here).
            Assert.True(item.InspectionIsOverdue && item.HasSubmission);
            // An item with no inspections and no missing response gets none of the three flags.
            Assert.False(none.InspectionIsOverdue || none.InspectionIsClose || none.HasSubmission);
        }
    }
}
