/*
 * Exposes a PCDLRN comment command through IComment by forwarding each property and line method to
 * the held Comment object, and releases that COM object on Dispose. After Dispose the Comment
 * property is null, so any later member call throws NullReferenceException.
 */
using PCDLRN;
using System;
using System.ComponentModel;

namespace LORROTIX.Pcdmis.Wrapped
{
    /// <summary>
    /// WrappedCommentCommand
    /// </summary>
    public class WrappedCommentCommand : IComment, IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;

        public WrappedCommentCommand(Comment _comment)
        {
            Comment = _comment;
        }

        /// <summary>
        /// Holds the wrapped COM object; the setter stays private so that only Dispose can clear it
        /// to null.
        /// </summary>
        public Comment Comment {get; private set;}

        public ENUM_PCD_COMMENT_TYPES CommentType
        {
            get { return Comment.CommentType; }
            set { Comment.CommentType = value; }
        }

        /// <summary>
        /// Implemented explicitly because the public Comment property already returns the COM
        /// object, so the comment text is reached only through an IComment reference.
        /// </summary>
        string IComment.Comment 
        { 
            get { return Comment.Comment;}
            set { Comment.Comment = value;}
        }
        public string ID
        {
            get { return Comment.ID; }
            set { Comment.ID = value; }
        }

        public string Input
        {
            get { return Comment.Input; }
            set { Comment.Input = value; }
        }

        public string GetLine(int Line)
        {
            return Comment.GetLine(Line);
        }

        public bool SetLine(int Line, string Text)
        {
            return Comment.SetLine(Line, Text);
        }

        public bool AddLine(string Text)
        {
            return Comment.AddLine(Text);
        }

        public bool RemoveLine(int Line)
        {
            return Comment.RemoveLine(Line);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag turns repeated Dispose calls into no-ops, so ReleaseComObject runs
            // at most once per wrapper.
            if (!disposed)
            {
                if (Comment != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Comment);
                    Comment = null;
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
