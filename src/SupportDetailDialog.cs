/// <summary>
/// Detail dialog for one support entry: the setter puts the message and the reply into labels, each
/// followed by two line breaks.
/// </summary>
public class SupportDetailDialog : BaseDialog
{
	public UILabel WordLabel;
	public UILabel ReplyLabel;
	
	private BaseSupport bsupport;
	
	public BaseSupport BaseSupport
	{
		set
		{
			bsupport = value;
			
			if (bsupport != null)
			{
				WordLabel.text = bsupport.word + "\n\n";
				ReplyLabel.text = bsupport.replyan + "\n\n";
			}
		}
	}
}
