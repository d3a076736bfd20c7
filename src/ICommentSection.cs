// A list of comments from which a comment item can remove itself.
public interface ICommentSection
{
	void RemoveComment(CommentItem comment);
}
