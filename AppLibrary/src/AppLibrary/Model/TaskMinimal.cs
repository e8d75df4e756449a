using System;

namespace AppLibrary.Model
{
    /// <summary>
    /// Minimális reprezentáció feladatokról.
    /// </summary>
    public struct TaskMinimal : TaskListItem
    {
        public int Section { get; set; }

        /// <summary>
        /// A szekciónak megfelelő sokadik listaelem.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Item azonosítója.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Item sorszáma.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Saját feladat-e.
        /// </summary>
        public bool IsMine { get; set; }

        /// <summary>
        /// Item címsora.
        /// </summary>
        public string Title { get; set; }

        public string ProjectString { get; set; }

        public string ProjectAddress { get; set; }

        /// <summary>
        /// Item dátum offset címsora.
        /// </summary>
        public string DateStringLabel { get; set; }

        /// <summary>
        /// Item dátum offset értéke.
        /// </summary>
        public string DateString { get; set; }

        /// <summary>
        /// Lejárt-e.
        /// </summary>
        public bool IsDelayed { get; set; }

        public string AppFunctionName { get; set; }

        public ModuleTypeEnum MenuItemModuleType { get; set; }

        public DateTime? StartDatetime { get; set; }

        public DateTime? Deadline { get; set; }

        public DateTime? RealDeadline { get; set; }

        public int StatusId { get; set; }

        public bool OfTypeInspection { get; set; }

        /// <summary>
        /// Two tasks are equal when their Ids match. Title, dates, status and every other field are
        /// ignored.
        /// </summary>
        public static bool operator ==(TaskMinimal x, TaskMinimal y)
        {
            return x.Id == y.Id;
        }

        public static bool operator !=(TaskMinimal x, TaskMinimal y)
        {
            return x.Id != y.Id;
        }

        /// <summary>
        /// Null or any object that is not a TaskMinimal gives false; otherwise the same Id-only
        /// comparison applies.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TaskMinimal minimal && this == minimal;
        }

        /// <summary>
        /// Hashing only the Id keeps equal tasks in the same bucket, matching the Id-only equality
        /// above.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
