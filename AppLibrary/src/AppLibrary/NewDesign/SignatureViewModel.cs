/*
 * Tracks which signature rules of the selected scheme still need a signature on the current
 * response header, and saves or uploads signatures. The remaining list is computed once from
 * SchemeModel, SchemeManager and QuestionResponseViewModel and then cached. Signing or skipping
 * removes the first rule, so CurrentRule walks through the list in order. The cache survives
 * header and scheme changes until CleanUp clears it, and the single instance comes from Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.SignatatureRule;
using AppLibrary.Localization;

namespace AppLibrary.NewDesign
{
    public class SignatureViewModel
    {
        /// <summary>
        /// Null means not yet computed; the next read rebuilds it.
        /// </summary>
        private List<SignatureRule> remainingSignatureRules;
        private static SignatureViewModel cCurrentInstance;
        public List<SignatureRule> RemainingSignatureRules
        {
            get 
            {
                if (remainingSignatureRules == null)
                {
                    // Rules with a stored signature for the header are dropped first, then rules
                    // in the header's SignedIds: rules 1, 2, 3 with a stored signature for 2 and
                    // SignedIds [3] leave [1].
                    var signatures = SchemeManager.Current.GetSignaturesOnSchemeResponse(NewDesign.QuestionResponseViewModel.Current.HeaderId);
                    remainingSignatureRules = SchemeModel.Current.SelectedScheme.SignatureRules.Where(x => !signatures.Any(y => y.SignatureRuleId == x.Id)).ToList();
                    remainingSignatureRules = remainingSignatureRules.Where(x => !QuestionResponseViewModel.Current.CurrentHeader.SignedIds.Any(y => y == x.Id)).ToList();
                }
                return remainingSignatureRules; 
            }
            // Setting null makes the next read recompute the list.
            set { remainingSignatureRules = value; }
        }

        public string CurrentName
        {
            get;
            set;
        }

        public string CurrentCompany
        {
            get;
            set;
        }

        public static SignatureViewModel Current
        {
            get
            {
                if(cCurrentInstance == null)
                {
                    cCurrentInstance = new SignatureViewModel();
                }

                return cCurrentInstance;
            }
        }

        private SignatureViewModel() { }

        public string TextAllSignaturesCompleted
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "AllSignaturesCompleted");
            }
        }

        public string TextSigned
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "Signed");
            }
        }

        public string TextUserName
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "Name");
            }
        }

        public string TextCompany
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "Company");
            }
        }

        public string TextBtnSign
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "Sign");
            }
        }

        public string TextBtnSkip
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "Skip");
            }
        }

        public string TextUserMandatory
        {
            get
            {
                return TextManager.Current.Get("App.Signature", "NameRequired");
            }
        }

        public bool HasSignatureRules
        {
            get
            {
                // Any exception, such as a null SelectedScheme, yields false.
                try
                {
                    return SchemeModel.Current.SelectedScheme.SignatureRules != null && SchemeModel.Current.SelectedScheme.SignatureRules.Count > 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool HasRemainingSignatures
        {
            get
            {
                // These checks come first because RemainingSignatureRules dereferences both when
                // it builds the list.
                if (SchemeModel.Current.SelectedScheme == null || SchemeModel.Current.SelectedScheme.SignatureRules == null)
                {
                    return false;
                }
                return RemainingSignatureRules.Count > 0;
            }
        }

        public bool ShouldShowSignatureView
        {
            get
            {
                return HasRemainingSignatures && NewDesign.QuestionResponseViewModel.Current.AllQuestionsAnswered;
            }
        }

        public SignatureRule CurrentRule
        {
            get
            {
                // The head of the list is the rule being signed; null when none remain.
                if (RemainingSignatureRules.Any())
                {
                    return RemainingSignatureRules[0];
                }
                return null;
            }
        }

        public bool SkipRule()
        {
            // Drops the current rule without saving anything; throws ArgumentOutOfRangeException
            // when the list is empty.
            RemainingSignatureRules.RemoveAt(0);
            return HasRemainingSignatures;
        }

        public async Task<bool> SaveSignature(string name, string company, byte[] imageInBytes)
        {
            var signature = new Signature();
            signature.Image = imageInBytes;
            // Company is joined with "@": "A" and "B" give "A@B", and an empty company gives just
            // "A".
            signature.Person = name + (!string.IsNullOrEmpty(company) ? "@" + company : "");
            signature.SchemeResponseHeaderId = NewDesign.QuestionResponseViewModel.Current.HeaderId;
            // Needs at least one remaining rule, and must be read before the removal below.
            signature.SignatureRuleId = CurrentRule.Id;
            // Only a header that already has a server id marks the signature as uploadable on its
            // own.
            signature.CanBeUploadedSeparately = QuestionResponseViewModel.Current.CurrentHeader.ServerId != 0;

            // The list advances before the save starts, so CurrentRule already points at the next
            // rule while the save runs.
            RemainingSignatureRules.RemoveAt(0);

            // The local save runs on a pool thread; this awaits its completion before reporting.
            await Task.Run(() =>
            {
                SchemeManager.Current.SaveSignature(signature);
            });

            return HasRemainingSignatures;
        }

        public async Task<bool> SaveSignatureOnline(Signature signature, UploadState state)
        {
            // Delegates to SignatureService and leaves the remaining rules untouched.
            var success = await SignatureService.Current.CreateSignature(signature, state);

            return success;
        }

        public void DeleteSignature(int id)
        {
            SchemeManager.Current.DeleteSignature(id);
        }

        public void DeleteSignature(Signature signature)
        {
            SchemeManager.Current.DeleteSignature(signature);
        }

        public void CleanUp()
        {
            // Call between response headers; otherwise the cached list from the previous header is
            // reused.
            remainingSignatureRules = null;
        }
    }
}
