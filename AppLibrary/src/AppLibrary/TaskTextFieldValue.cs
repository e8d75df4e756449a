/*
 * Plain data holders: TaskTextFieldValue stores one field's string Value for a task, keyed by
 * TaskMultiFieldId and TaskId, while RootOrder groups Order lines with a Total.
 */
using System.Collections.Generic;


namespace AppLibrary
{
    public class Order
    {
        public string Text { get; set; }

        public double Quantity { get; set; }

        public double Unit { get; set; }

        public double Amount { get; set; }
    }

    public class RootOrder
    {
        public List<Order> Orders { get; set; }

        public double Total { get; set; }
    }

    public class TaskTextFieldValue
    {
        public int Id { get; set; }

        public int TaskMultiFieldId { get; set; }

        public int TaskId { get; set; }

        public string Value { get; set; }
    }
}
