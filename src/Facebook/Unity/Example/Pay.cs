/*
 * Example menu that reads a product string from a text field and, on button press, calls the
 * Facebook canvas Pay API with action "purchaseitem" and quantity 1, passing the result to
 * HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

	/// <summary>
	/// Example of  Pay API Usage
	/// </summary>
    internal class Pay : MenuBase
    {
		private string payProduct = string.Empty;

        protected override void GetGui()
        {		
			this.LabelAndTextField("Product: ", ref this.payProduct);
			
			if(this.Button("Call Pay"))
			{
				this.CallFBPay();
			}
			GUILayout.Space(10);
        }


		private void CallFBPay()
		{	
			FB.Canvas.Pay (
			    this.payProduct,
			    "purchaseitem",
			    1,
			    null,
			    null,
			    null,
			    null,
			    null,
			    result=>this.HandleResult(result)
				);
		}
    }
}
