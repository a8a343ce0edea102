using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GenomeLoader : MonoBehaviour
{
 
	/// <summary>
	/// Reads a local text file, logs its text, then starts the upload.
	/// </summary>
	public virtual IEnumerator Start() {
	    var url = "file://localhost/Users/ixletro/genecreatures/Assets/default.txt"; // This is the location of the file we want to open

   		var www = new WWW(url);          // Then open a url connection to that file
    	yield return www;                 // Wait while the file is being opened

    	Debug.Log(www.text);              // Print the contents of the file in the console
		    
		StartCoroutine(UploadGenome());
	}
	
	/// <summary>
	/// Posts a fixed sample record with fitness, description and genome fields to a local script
	/// after the frame ends. Errors are only printed.
	/// </summary>
	public virtual IEnumerator UploadGenome() {
		yield return new WaitForEndOfFrame();
			
		var crunchURL = "file://localhost/Users/ixletro/genecreatures/Assets/default.pl";
		var fitness = 0.1f;
		var description = "onefoot";
		var genstring = "123456";
		
		// Create a form object for sending data to the server
		var form = new WWWForm();
		form.AddField("fitness", fitness.ToString());
		form.AddField("description", description);
		form.AddField("genome", genstring);
		
		// Upload to a cgi script
		var w = new WWW (crunchURL, form);
		yield return w;
		
		Debug.Log(form.headers);
		Debug.Log(form.data);
		
		if (w.error != null) print( w.error );
			else print( "Finished Uploading Genome" );
		}
	
	public virtual void Update()
	{
	}
}
