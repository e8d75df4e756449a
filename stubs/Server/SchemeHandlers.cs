// Stand-in for the company's web API: schemes (checklists) of a project's functions, their responses (headers with the
// question responses, partial ones kept open), reports, predefined checkpoints on drawings and signatures on responses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        /// <summary>
        /// The schemes of a function linked to the project or its master project, in their order.
        /// </summary>
        private List<JObject> SchemesOf(int projectId, int menuItemId)
        {
            var project = Find("Projects", projectId);
            var ids = new[] { projectId, (int?)project?["MasterProjectId"] ?? projectId };
            return Items("SchemeProjects").Where(l => ids.Contains((int)l["ProjectId"])).OrderBy(l => (int?)l["OrderBy"] ?? 0)
                .Select(l => Find("Schemes", (int)l["SchemeId"])).Where(s => s != null && (int?)s["MenuItemId"] == menuItemId).Distinct().ToList();
        }

        private static bool Done(JObject header) => (bool?)header["Done"] ?? false;

        private IEnumerable<JObject> Headers(int schemeId, List<int> projectIds) =>
            Items("SchemeResponseHeaders").Where(h => (int)h["SchemeId"] == schemeId && projectIds.Contains((int)h["ProjectId"]));

        /// <summary>
        /// Open checkpoints of a scheme (on one drawing revision when given) as (awaiting, overdue).
        /// </summary>
        private Tuple<int, int> Checkpoints(List<int> projectIds, int schemeId, int drawingRevId = 0)
        {
            var open = Items("PredefinedCheckpoints").Where(x => (int)x["SchemeId"] == schemeId && projectIds.Contains((int)x["ProjectId"]) && IsNull(x["Done"]) && IsNull(x["Deleted"])
                && (drawingRevId == 0 || (int)x["DrawingRevId"] == drawingRevId)).ToList();
            int overdue = open.Count(x => !IsNull(x["Deadline"]) && (DateTime)x["Deadline"] < DateTime.Now);
            return Tuple.Create(open.Count - overdue, overdue);
        }

        private JObject Scheme_GetMinimalSchemeData(Call c)
        {
            var projectIds = SubTree(c.Int("projectId"));
            return Env(SchemesOf(c.Int("projectId"), c.Int("menuItemId")).Select(s =>
            {
                var questions = s["Questions"] as JArray ?? new JArray();
                return new JObject
                {
                    ["Id"] = s["Id"], ["Name"] = s["Name"], ["Description"] = s["DescriptionApp"] ?? "", ["FolderIds"] = s["SchemeFolderIds"] ?? new JArray(),
                    ["PredefinedCheckPointsCount"] = JObject.FromObject(Checkpoints(projectIds, (int)s["Id"])),
                    ["HasDefaultValue"] = questions.Any(q => !string.IsNullOrWhiteSpace((string)q["DefaultValue"])),
                    ["AllowPartialAnswers"] = s["AllowPartialAnswers"] ?? false, ["TotalQuestionCount"] = questions.Count, ["Number"] = "",
                    ["Frequency"] = s["Frequency"] ?? 0, ["FrequencyInterval"] = s["FrequencyInterval"] ?? 0, ["ProjectId"] = c.Int("projectId"),
                    ["NumberOfAnswers"] = Headers((int)s["Id"], projectIds).Count(Done), ["ControlAmount"] = s["ControlAmount"] ?? 0
                };
            }));
        }

        /// <summary>
        /// Body: scheme ids; Data {"id": date of the latest submitted response in the project, or null}.
        /// </summary>
        private JObject Scheme_SchemesGetLatestResponseDate(Call c)
        {
            var projectIds = SubTree(c.Int("projectId"));
            var dates = new JObject();
            foreach (int id in (c.Json as JArray)?.Values<int>() ?? new int[0])
                dates[id.ToString()] = Headers(id, projectIds).Where(Done).Select(h => (DateTime?)h["Date"]).Max()?.ToString("s");
            return Env(dates);
        }

        private JObject Scheme_GetSchemeById(Call c) => Find("Schemes", c.Int("schemeId")) is JObject s ? Env(s) : Env(null, false, "The scheme does not exist.");

        private JObject Scheme_GetByMasterProjectId(Call c) => Env(SchemesOf(c.Int("masterProjectId"), c.Int("schemeTypeId")));

        private JObject Scheme_GetOwnResponses(Call c) => Responses(c, true);

        private JObject Scheme_GetAllResponses(Call c) => Responses(c, false);

        /// <summary>
        /// Submitted responses of the function in the project, newest first, rows from up to to (1-based, inclusive).
        /// </summary>
        private JObject Responses(Call c, bool own)
        {
            var projectIds = SubTree(c.Int("projectId"));
            int from = Math.Max(1, c.Int("from")), to = c.Query["to"] == null ? int.MaxValue - 1 : c.Int("to");
            return Env(Items("SchemeResponseHeaders").Where(h => Done(h) && (int)h["MenuItemId"] == c.Int("menuItemId") && projectIds.Contains((int)h["ProjectId"])
                    && (c.Int("schemeId") == 0 || (int)h["SchemeId"] == c.Int("schemeId")) && (!own || c.User == null || (int)h["UserId"] == (int)c.User["Id"]))
                .OrderByDescending(h => (DateTime)h["Date"]).Skip(from - 1).Take(Math.Max(0, to - from + 1)).Select(h => new JObject
                {
                    ["HeaderId"] = h["Id"], ["HeaderName"] = h["Name"], ["Date"] = h["Date"], ["SchemeId"] = h["SchemeId"],
                    ["SchemeName"] = Find("Schemes", (int)h["SchemeId"])?["Name"], ["StatusColorId"] = 0, ["MenuItemId"] = h["MenuItemId"], ["UniqueId"] = h["UniqueId"],
                    ["UserId"] = h["UserId"], ["HasAccess"] = c.User != null && ((int)h["UserId"] == (int)c.User["Id"] || Rights(c.User).Contains("957a5c46-7a6b-4e4e-8380-17ba6da51547"))
                }));
        }

        private List<string> Rights(JObject user) => Items("UserGroups").Where(g => Ids(user, "UserGroupIds").Contains((int)g["Id"])).SelectMany(g => g["Roles"].Values<string>()).ToList();

        /// <summary>
        /// The header with its responses, and the scheme unless the app has it (hasScheme).
        /// </summary>
        private JObject Scheme_GetResponseForEdit(Call c)
        {
            var header = Find("SchemeResponseHeaders", c.Int("headerId"));
            return header == null ? Env(null, false, "The response does not exist.")
                : Env(new JObject { ["Scheme"] = c.Bool("hasScheme") ? null : Find("Schemes", (int)header["SchemeId"]), ["Header"] = header });
        }

        private List<string> ReportLines(IEnumerable<int> headerIds)
        {
            var lines = new List<string> { "Scheme report - " + Company["Name"] };
            foreach (var h in headerIds.Select(id => Find("SchemeResponseHeaders", id)).Where(h => h != null))
            {
                var questions = (Find("Schemes", (int)h["SchemeId"])?["Questions"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                lines.Add(h["UniqueId"] + " " + h["Name"] + " " + h["Date"]);
                lines.AddRange(((JArray)h["Questions"]).Select(r => "  " + questions.FirstOrDefault(q => (int)q["Id"] == (int)r["QuestionId"])?["QuestionTxt"] + ": " + r["Value"] + " " + r["Comment"]));
            }
            return lines;
        }

        private byte[] Scheme_GetSchemePdfByIds(Call c) => PdfOf(ReportLines(c.Ints("schemeIds")));

        private byte[] Scheme_GetSchemePdf(Call c) => Find("SchemeResponseHeaders", c.Int("schemeId")) == null ? throw new FileNotFoundException("No such response.") : PdfOf(ReportLines(new[] { c.Int("schemeId") }));

        /// <summary>
        /// "Mails" the report of the headers (body ServiceEmailRapport) to DATADIR/outbox.txt.
        /// </summary>
        private JObject Scheme_SendSchemePdf(Call c)
        {
            var mail = c.Json as JObject;
            var to = mail?["ToEmails"]?.Values<string>().Where(x => !string.IsNullOrWhiteSpace(x)).ToList() ?? new List<string>();
            var ids = Ids(mail, "Ids");
            if (to.Count == 0 || ids.Count == 0 || ids.Any(id => Find("SchemeResponseHeaders", id) == null))
            {
                return Env(null, false, "Give a recipient and responses that exist.");
            }
            Mail(to, (string)mail["Subject"], mail["Message"] + "\nAttached: scheme report of " + string.Join(", ", ids.Select(id => (string)Find("SchemeResponseHeaders", id)["UniqueId"])));
            return Env(true);
        }

        private void Mail(IEnumerable<string> to, string subject, string text) =>
            File.AppendAllText(Path.Combine(DataDir, "outbox.txt"), "To: " + string.Join(", ", to) + "\nSubject: " + subject + "\n" + text + "\n\n");

        private JArray HeaderList => Data["SchemeResponseHeaders"] as JArray ?? (JArray)(Data["SchemeResponseHeaders"] = new JArray());

        private static int NextId(JArray list) => list.OfType<JObject>().Select(x => (int?)x["Id"] ?? 0).DefaultIfEmpty(0).Max() + 1;

        /// <summary>
        /// Body SchemeResponseHeader: a new header, or the one of its ServerId updated; Data is its id.
        /// </summary>
        private JObject SchemeResponse_ResponseHeaderCreate(Call c)
        {
            var body = c.Json as JObject;
            if (body == null || Find("Schemes", (int?)body["SchemeId"] ?? 0) == null || ((int?)body["ProjectId"] ?? 0) != 0 && Find("Projects", (int)body["ProjectId"]) == null)
            {
                return Env(null, false, "The response needs a scheme and a project that exist.");
            }
            var list = HeaderList;
            var header = Find("SchemeResponseHeaders", (int?)body["ServerId"] ?? 0);
            if (header == null)
            {
                header = new JObject { ["Id"] = NextId(list), ["Questions"] = new JArray() };
                list.Add(header);
            }
            foreach (var name in new[] { "SchemeId", "ProjectId", "MenuItemId", "Date", "Name", "Done", "PredefinedCheckPointId", "DrawingRevId", "GpsX", "GpsY", "TaskId", "TaskCommentId", "EntrepriseIdHat", "SendOrderToEmails", "EmailRecipients", "SignedSignatureRules" })
                if (body[name] != null) header[name] = body[name];
            header["UserId"] = c.User?["Id"] ?? body["UserId"];
            header["UniqueId"] = header["UniqueId"] ?? "R-" + header["Id"];
            EqResponseSaved(header, body);
            if (Done(header) && Find("PredefinedCheckpoints", (int?)header["PredefinedCheckPointId"] ?? 0) is JObject checkpoint)
            {
                checkpoint["Done"] = DateTime.Now;
                checkpoint["SchemeResponseHeaderId"] = header["Id"];
            }
            Save();
            return Env((int)header["Id"]);
        }

        /// <summary>
        /// Body SchemeQuestionResponse on the header HeaderId: added, or the one of its ServerId (or of its
        /// question, where the question takes one answer) updated; Data {"client id": server id}.
        /// </summary>
        private JObject SchemeResponse_QuestionResponseCreate(Call c)
        {
            var body = c.Json as JObject;
            var header = body == null ? null : Find("SchemeResponseHeaders", (int?)body["HeaderId"] ?? 0);
            if (header == null)
            {
                return Env(null, false, "The response header does not exist.");
            }
            var responses = (JArray)header["Questions"];
            var question = (Find("Schemes", (int)header["SchemeId"])?["Questions"] as JArray)?.OfType<JObject>().FirstOrDefault(q => (int)q["Id"] == (int?)body["QuestionId"]);
            if (question == null)
            {
                return Env(null, false, "The question is not in the scheme.");
            }
            var response = responses.OfType<JObject>().FirstOrDefault(r => (int)r["Id"] == ((int?)body["ServerId"] ?? 0)
                || !((bool?)question["AllowMultipleAnswers"] ?? false) && (int)r["QuestionId"] == (int)question["Id"]);
            if (response == null)
            {
                int id = Items("SchemeResponseHeaders").SelectMany(h => ((JArray)h["Questions"]).OfType<JObject>()).Select(r => (int)r["Id"]).DefaultIfEmpty(0).Max() + 1;
                responses.Add(response = new JObject { ["Id"] = id, ["HeaderId"] = header["Id"], ["QuestionId"] = question["Id"] });
            }
            foreach (var name in new[] { "Value", "Comment", "AnswerDate", "Skipped", "ParentSchemeQuestionResponseId" })
                response[name] = body[name];
            Save();
            return Env(new JObject { [((int?)body["Id"] ?? 0).ToString()] = response["Id"] });
        }

        /// <summary>
        /// Ends the upload of a header: the order mail goes to the given addresses, a done response to its email recipients.
        /// </summary>
        private JObject SchemeResponse_DoneUploadingResponses(Call c)
        {
            var header = Find("SchemeResponseHeaders", c.Int("headerId"));
            if (header == null)
            {
                return Env(null, false, "The response header does not exist.");
            }
            SendOrder(header, c.Str("sendOrderToEmails"));
            if (Done(header)) SendOrder(header, (string)header["EmailRecipients"], "Response: ");
            return Env(true);
        }

        private JObject SchemeResponse_SendOrderEmail(Call c)
        {
            var header = Find("SchemeResponseHeaders", c.Int("headerId"));
            return header == null ? Env(null, false, "The response header does not exist.") : SendOrder(header, c.Str("sendOrderToEmails")) ? Env(true) : Env(null, false, "No recipients.");
        }

        private bool SendOrder(JObject header, string emails, string subject = "Order: ")
        {
            var to = (emails ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            if (to.Count > 0)
                Mail(to, subject + header["Name"], string.Join("\n", ReportLines(new[] { (int)header["Id"] })));
            return to.Count > 0;
        }

        private JObject SchemeResponse_ResponseHeaderClose(Call c)
        {
            var header = Find("SchemeResponseHeaders", c.Int("headerId"));
            if (header == null)
            {
                return Env(null, false, "The response header does not exist.");
            }
            header["Done"] = true;
            Save();
            return Env(true);
        }

        /// <summary>
        /// The user's open (partly answered) headers of the function in the project, with their responses.
        /// </summary>
        private JObject SchemeResponse_ResponseHeaderGetNotDone(Call c)
        {
            var projectIds = SubTree(c.Int("projectId"));
            return Env(Items("SchemeResponseHeaders").Where(h => !Done(h) && (int)h["MenuItemId"] == c.Int("menuItemId") && projectIds.Contains((int)h["ProjectId"])
                && (c.User == null || (int?)h["UserId"] == (int)c.User["Id"])));
        }

        private JObject SchemeResponse_ResponseHeaderDelete(Call c)
        {
            var header = Find("SchemeResponseHeaders", c.Int("headerID"));
            if (header == null)
            {
                return Env(null, false, "The response header does not exist.");
            }
            header.Remove();
            Save();
            return Env(true);
        }

        private JObject PredefinedCheckPoint_GetPredefinedCountForDrawing(Call c) => Env(Checkpoints(SubTree(c.Int("projectId")), c.Int("schemeId"), c.Int("drawingRevId")));

        private JObject PredefinedCheckPoint_GetPredefinedCountForDrawings(Call c)
        {
            var projectIds = SubTree(c.Int("projectId"));
            return Env(((c.Json as JArray)?.Values<int>() ?? new int[0]).Select(rev => { var n = Checkpoints(projectIds, c.Int("schemeId"), rev); return new { n.Item1, n.Item2, Item3 = rev }; }));
        }

        private JObject PredefinedCheckPoint_GetPredefinedCheckPoints(Call c)
        {
            var projectIds = SubTree(c.Int("projectId"));
            return Env(Items("PredefinedCheckpoints").Where(x => (int)x["SchemeId"] == c.Int("schemeId") && (int)x["DrawingRevId"] == c.Int("drawingRevId")
                && projectIds.Contains((int)x["ProjectId"]) && IsNull(x["Deleted"])));
        }

        /// <summary>
        /// Raw signature image of a person for a signature rule on a response header; the rule counts as signed.
        /// </summary>
        private JObject Signature_CreateSignature(Call c)
        {
            var header = Find("SchemeResponseHeaders", c.Int("schemeResponseHeaderId"));
            if (header == null)
            {
                return Env(null, false, "The response header does not exist.");
            }
            var signatures = header["Signatures"] as JArray ?? (JArray)(header["Signatures"] = new JArray());
            signatures.Add(new JObject { ["SignatureRuleId"] = c.Int("signatureRuleId"), ["Person"] = c.Str("person"), ["File"] = StoreUpload(c, "png"), ["Date"] = DateTime.Now });
            var signed = ((string)header["SignedSignatureRules"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!signed.Contains(c.Str("signatureRuleId"))) signed.Add(c.Str("signatureRuleId"));
            header["SignedSignatureRules"] = string.Join(",", signed);
            Save();
            return Env(true);
        }
    }
}
