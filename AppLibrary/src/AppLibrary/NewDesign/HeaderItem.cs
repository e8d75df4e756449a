/*
 * Header summary with ids, an upload flag, a name, the last change time and author, and answered
 * versus total question counts.
 */
using System;

namespace AppLibrary.NewDesign
{
    public struct HeaderItem
    {
        public int Id;
        public int SchemeId;
        public bool HasForUpload;
        public string Name;
        public DateTime LastModified;
        public string LastModifiedBy;
        public int AnsweredQuestions;
        public int TotalQuestions;
    }
}
