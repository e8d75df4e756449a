/*
 * Tests a scheme question's response against validation rules and reports which rule intervals it
 * falls into, either as the intervals themselves, as their events, or as a single status color.
 * ValidateQuestion and ValidateQuestionForIntervals find rules the same way. For answer type 3,
 * the response is split on pipe separators, and each piece is looked up as an answer option that
 * may carry a rule. For any other type, the question's own rule is used. Every interval of each
 * rule found is tested by CheckValue, and ValidateForColor maps the matching intervals' StatusIds
 * onto priority colors from TaskManager, keeping the color with the lowest Priority value.
 */
using AppLibrary.Database;
using AppLibrary.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AppLibrary
{
    public class SchemeValidationHelper
    {
        /// <summary>
        /// Returns the Event of each matching interval. Because in answer type 3 every piece that
        /// resolves to a rule re-tests all of that rule's intervals, an interval can appear more
        /// than once. For example, "A|B", where both options use the same rule, adds each matching
        /// interval of that rule twice.
        /// </summary>
        public static List<SchemeValidationRuleIntervalEvent> ValidateQuestion(SchemeQuestion question, string responseValue)
        {
            var results = new List<SchemeValidationRuleInterval>();

            switch (question.AnswerTypeId)
            {
                case 3:
                    {
                        // " | " is listed before "|" so that spaced separators are removed
                        // together with their spaces, and RemoveEmptyEntries drops empty pieces.
                        // For example, "A | B||C" yields A, B and C.
                        var data = responseValue.Split(new string[] { " | ", "|" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var dataRow in data)
                        {
                            // A piece with no matching answer option for this question, or whose
                            // option has rule id 0, contributes nothing.
                            var answerOption = SchemeManager.Current.GetAnswerOptionByValue(dataRow, question.Id);
                            if (answerOption != null && answerOption.SchemeValidationRuleId != 0)
                            {
                                var rule = SchemeValidationManager.Current.GetRule(answerOption.SchemeValidationRuleId);
                                if (rule != null)
                                {
                                    foreach (var interval in rule.Intervals)
                                    {
                                        // CheckValue receives the full response string, not the
                                        // single piece, as the value to compare with the interval
                                        // bounds.
                                        if (CheckValue(responseValue, interval.Value1, interval.Value2, interval.Operator1, interval.Operator2, rule.Type))
                                        {
                                            results.Add(interval);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        // A rule id of 0 means the question has no rule, so the result stays
                        // empty.
                        if (question.SchemeValidationRuleId != 0)
                        {
                            var rule = SchemeValidationManager.Current.GetRule(question.SchemeValidationRuleId);
                            if (rule != null)
                            {
                                foreach (var interval in rule.Intervals)
                                {
                                    if (CheckValue(responseValue, interval.Value1, interval.Value2, interval.Operator1, interval.Operator2, rule.Type))
                                    {
                                        results.Add(interval);
                                    }
                                }
                            }
                        }
                    } break;
            }

            // Intervals that matched but have no Event are dropped here, so the result can be
            // shorter than the list of matches.
            return results.Where(x => x.Event != null).Select(x => x.Event).ToList();
        }

        /// <summary>
        /// Uses the same rule lookup and interval test as ValidateQuestion, but returns the
        /// matching intervals themselves, including those with no Event. ValidateForColor relies on
        /// this so that it can read StatusId.
        /// </summary>
        public static List<SchemeValidationRuleInterval> ValidateQuestionForIntervals(SchemeQuestion question, string responseValue)
        {
            var results = new List<SchemeValidationRuleInterval>();

            switch (question.AnswerTypeId)
            {
                case 3:
                    {
                        var data = responseValue.Split(new string[] { " | ", "|" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var dataRow in data)
                        {
                            var answerOption = SchemeManager.Current.GetAnswerOptionByValue(dataRow, question.Id);
                            if (answerOption != null && answerOption.SchemeValidationRuleId != 0)
                            {
                                var rule = SchemeValidationManager.Current.GetRule(answerOption.SchemeValidationRuleId);
                                if (rule != null)
                                {
                                    foreach (var interval in rule.Intervals)
                                    {
                                        if (CheckValue(responseValue, interval.Value1, interval.Value2, interval.Operator1, interval.Operator2, rule.Type))
                                        {
                                            results.Add(interval);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        if (question.SchemeValidationRuleId != 0)
                        {
                            var rule = SchemeValidationManager.Current.GetRule(question.SchemeValidationRuleId);
                            if (rule != null)
                            {
                                foreach (var interval in rule.Intervals)
                                {
                                    if (CheckValue(responseValue, interval.Value1, interval.Value2, interval.Operator1, interval.Operator2, rule.Type))
                                    {
                                        results.Add(interval);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            return results;
        }

        /// <summary>
        /// Returns null when no interval matches, or when none of the matching intervals' StatusIds
        /// is found among the priority colors. For example, if two matches map to colors with
        /// Priority 3 and 1, the Priority 1 color is returned.
        /// </summary>
        public static ServicePriorityColor ValidateForColor(SchemeQuestionResponse sqr)
        {
            ServicePriorityColor resultColor = null;

            // get color priorities
            var colors = TaskManager.Current.GetPriorityColors();

            // The question is reloaded from its id so that its AnswerTypeId and rule id drive the
            // interval search.
            var question = SchemeManager.Current.GetQuestionFromId(sqr.QuestionId);
            var intervals = ValidateQuestionForIntervals(question, sqr.Value);
            foreach (var interval in intervals)
            {
                // StatusId is matched against the color's Id. An unknown status yields null for
                // this interval.
                var statusColor = colors.FirstOrDefault(x => x.Id == interval.StatusId);
                // While no color has been found yet, the current one is taken even if it is null,
                // so a later non-null color still replaces it.
                if (resultColor == null)
                {
                    resultColor = statusColor;
                }
                else if (statusColor != null && resultColor.Priority > statusColor.Priority)
                {
                    // A lower Priority value wins. On a tie the earlier color is kept, because the
                    // comparison is strict.
                    resultColor = statusColor;
                }
            }

            return resultColor;
        }

        /// <summary>
        /// Returns true only if the response satisfies every bound that is given. A blank value1 or
        /// value2 skips that bound, so for types other than ListValue an interval with both bounds
        /// blank matches any response. value1 acts as the lower bound and value2 as the upper
        /// bound.
        /// </summary>
        private static bool CheckValue(string responseValue, string value1, string value2, SchemeValidationRuleInterval.OperatorType operator1, SchemeValidationRuleInterval.OperatorType operator2,SchemeValidationRule.RuleType ruleType)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(value1))
                {
                    // Equal is a text comparison that ignores case under the invariant culture, so
                    // a bound of "OK" accepts "ok". ListValue is excluded because its value1 is
                    // interpreted in the switch below.
                    if (operator1 == SchemeValidationRuleInterval.OperatorType.Equal && ruleType != SchemeValidationRule.RuleType.ListValue)
                    {
                        // EQUAL
                        if (!value1.Equals(responseValue, StringComparison.InvariantCultureIgnoreCase))
                            return false;
                    }
                    else
                    if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThan && ruleType == SchemeValidationRule.RuleType.OkNotOk)
                    {
                        // For OkNotOk, a LessThan on value1 is also treated as an exact text match
                        // rather than an ordering.
                        if (!value1.Equals(responseValue, StringComparison.InvariantCultureIgnoreCase))
                            return false;
                    }
                    // The same text match applies to YesNo. This check stands outside the else
                    // chain, but its conditions differ by operator or rule type from the two
                    // checks above, so at most one of the three applies.
                    if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThan && ruleType == SchemeValidationRule.RuleType.YesNo)
                    {
                        if (!value1.Equals(responseValue, StringComparison.InvariantCultureIgnoreCase))
                            return false;
                    }
                }
                // For value2, only Equal is checked as text before the typed comparisons.
                if (!string.IsNullOrWhiteSpace(value2))
                {
                    if (operator2 == SchemeValidationRuleInterval.OperatorType.Equal && ruleType != SchemeValidationRule.RuleType.ListValue)
                    {
                        // EQUAL
                        if (!value2.Equals(responseValue, StringComparison.InvariantCultureIgnoreCase))
                            return false;
                    }
                }

                // Typed comparisons require value1 < response (or <=) and response < value2 (or
                // <=). For example, an Integer interval with value1 "5" LessThan and value2 "10"
                // LessThanOrEqual accepts 7 and 10, but rejects 5 (since 5 >= 5) and 11.
                switch (ruleType)
                {
                    // Other operators, such as Equal, fall through here unchanged, because they
                    // were already handled by the text checks.
                    case SchemeValidationRule.RuleType.Integer:
                        {
                            if (!string.IsNullOrWhiteSpace(value1))
                            {
                                if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThan)
                                {
                                    // LESS THAN
                                    if (int.Parse(value1) >= int.Parse(responseValue))
                                        return false;
                                }
                                else
                                if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThanOrEqual)
                                {
                                    // LESS THEN OR EQUAL
                                    if (int.Parse(value1) > int.Parse(responseValue))
                                        return false;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(value2))
                            {
                                if (operator2 == SchemeValidationRuleInterval.OperatorType.LessThan)
                                {
                                    // LESS THAN
                                    if (int.Parse(responseValue) >= int.Parse(value2))
                                        return false;
                                }
                                else
                                if (operator2 == SchemeValidationRuleInterval.OperatorType.LessThanOrEqual)
                                {
                                    // LESS THEN OR EQUAL
                                    if (int.Parse(responseValue) > int.Parse(value2))
                                        return false;
                                }
                            }
                        }
                        break;
                    // Commas are turned into dots and the text is parsed with the invariant
                    // culture, so "2,5" and "2.5" both read as 2.5. A value with both separators,
                    // such as "1.234,5", becomes "1.234.5", fails to parse, and makes the interval
                    // not match.
                    case SchemeValidationRule.RuleType.Double:
                        {
                            if (!string.IsNullOrWhiteSpace(value1))
                            {
                                if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThan)
                                {
                                    // LESS THAN
                                    if (!(double.Parse(value1.Replace(',', '.'), CultureInfo.InvariantCulture) < double.Parse(responseValue.Replace(',', '.'), CultureInfo.InvariantCulture)))
                                        return false;
                                }
                                else
                                if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThanOrEqual)
                                {
                                    // LESS THEN OR EQUAL
                                    if (!(double.Parse(value1.Replace(',', '.'), CultureInfo.InvariantCulture) <= double.Parse(responseValue.Replace(',', '.'), CultureInfo.InvariantCulture)))
                                        return false;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(value2))
                            {
                                if (operator2 == SchemeValidationRuleInterval.OperatorType.LessThan)
                                {
                                    // LESS THAN
                                    if (!(double.Parse(responseValue.Replace(',', '.'), CultureInfo.InvariantCulture) < double.Parse(value2.Replace(',', '.'), CultureInfo.InvariantCulture)))
                                        return false;
                                }
                                else
                                if (operator2 == SchemeValidationRuleInterval.OperatorType.LessThanOrEqual)
                                {
                                    // LESS THEN OR EQUAL
                                    if (!(double.Parse(responseValue.Replace(',', '.'), CultureInfo.InvariantCulture) <= double.Parse(value2.Replace(',', '.'), CultureInfo.InvariantCulture)))
                                        return false;
                                }
                            }
                        }
                        break;
                    // The bounds must use the day-month-year format with a time, while the
                    // response must be a date with no time and is therefore read as midnight. A
                    // lower bound at 00:00:00 on the response's own day rejects that day under
                    // LessThan and accepts it under LessThanOrEqual.
                    case SchemeValidationRule.RuleType.Date:
                        {
                            if (!string.IsNullOrWhiteSpace(value1))
                            {
                                if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThan)
                                {
                                    // LESS THAN
                                    if (DateTime.ParseExact(value1, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) >= DateTime.ParseExact(responseValue, "dd-MM-yyyy", CultureInfo.InvariantCulture))
                                        return false;
                                }
                                else
                                if (operator1 == SchemeValidationRuleInterval.OperatorType.LessThanOrEqual)
                                {
                                    // LESS THEN OR EQUAL
                                    if (DateTime.ParseExact(value1, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) > DateTime.ParseExact(responseValue, "dd-MM-yyyy", CultureInfo.InvariantCulture))
                                        return false;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(value2))
                            {
                                if (operator2 == SchemeValidationRuleInterval.OperatorType.LessThan)
                                {
                                    // LESS THAN
                                    if (DateTime.ParseExact(responseValue, "dd-MM-yyyy", CultureInfo.InvariantCulture) >= DateTime.ParseExact(value2, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture))
                                        return false;
                                }
                                else
                                if (operator2 == SchemeValidationRuleInterval.OperatorType.LessThanOrEqual)
                                {
                                    // LESS THEN OR EQUAL
                                    if (DateTime.ParseExact(responseValue, "dd-MM-yyyy", CultureInfo.InvariantCulture) > DateTime.ParseExact(value2, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture))
                                        return false;
                                }
                            }
                        }
                        break;
                    // For ListValue, operators and value2 are not consulted. A value1 of "true"
                    // requires a non-blank response, "false" requires a blank one, and any other
                    // value1 accepts either.
                    case SchemeValidationRule.RuleType.ListValue:
                        {
                            if (value1.Equals("true") && string.IsNullOrWhiteSpace(responseValue))
                                return false;
                            if (value1.Equals("false") && !string.IsNullOrWhiteSpace(responseValue))
                                return false;
                        }
                        break;
                }
            }
            catch
            {
                // Any parse failure, such as non-numeric text for Integer, a number outside the
                // int range, or a date in the wrong format, counts as not matching instead of
                // raising an error to the caller.
                return false;
            }

            // Reaching this point means no given bound rejected the response.
            return true;
        }
    }
}
