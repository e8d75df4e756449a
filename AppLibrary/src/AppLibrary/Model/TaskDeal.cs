/*
 * One line on a task with text, quantity, unit and amount, all three numbers held as decimal. The
 * constructor's `name` argument fills `Text`.
 */
namespace AppLibrary.Model
{
    public class TaskDeal
    {
        public TaskDeal(string name, decimal quantity, decimal unit, decimal amount)
        {
            Text = name;
            Quantity = quantity;
            Unit = unit;
            Amount = amount;
        }

        public string Text { get; set; }
        public decimal Quantity { get; set; }
        public decimal Unit { get; set; }
        public decimal Amount { get; set; }
    }
}
