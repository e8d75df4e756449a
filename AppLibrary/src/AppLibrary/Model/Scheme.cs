/*
 * Describes a scheme with its questions, sections, field values, signature rules and flags that
 * shape how it is answered. The constructor is the only place a default is set.
 */
using AppLibrary.SignatatureRule;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class Scheme
    {
        public int Id { get; set; }
        public int MasterProjectId { get; set; }
        public List<int> EntrepriseIds { get; set; }
        public string Name { get; set; }
        public string DescriptionApp { get; set; }

        public int MenuItemId { get; set; }

        public List<SchemeQuestion> Questions { get; set; }
        public List<SchemeQuestionSection> Sections { get; set; }

        /// <summary>
        /// Kept out of JSON, so it holds only what the app assigns in memory.
        /// </summary>
        [JsonIgnore]
        public DateTime? LastAnswered { get; set; }
        public bool HasProducts { get; set; }
        public bool ExcludeQuestionNumbers { get; set; }
        public bool AllowPartialAnswers { get; set; }
        public bool GoBackToQuestionOverview { get; set; }
        public int EquipmentStorageId { get; set; }

        public List<SchemesFieldValue> SchemeFieldValues { get; set; }

        public List<int> SchemeFolderIds { get; set; }
        public List<SignatureRule> SignatureRules { get; set; }

        public bool LockAnswerWithSignature{ get; set; }
        public bool MustChooseEntreprise { get; set; }
        public bool AssignRecipientsWhenAnswered { get; set; }
        public int ProductId { get; set; }
        public EquipmentSchemeType EquipmentSchemeType { get; set; }

        /// <summary>
        /// Gives every new instance an empty Questions list; the other lists start null. Json.NET
        /// keeps this list when Questions is absent from the payload.
        /// </summary>
        public Scheme()
        {
            Questions = new List<SchemeQuestion>();
        }
    }
}
