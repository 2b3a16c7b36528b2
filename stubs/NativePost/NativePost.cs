// Stand-in for the native share plugin (NativePost): instead of opening the share sheet it
// writes what it was given to persistentDataPath/share (post.txt with the SNS type and message,
// image.png when an image is given), then answers as the Android plugin does: on the main thread
// it sends "OnAndroidSuccessCallBack" (or "OnAndroidFailureCallBack" when writing failed) with a
// string argument to the object named CallbackObjectName.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class NativePost
{
    public enum SNSType
    {
        FACEBOOK,
        TWITTER,
        LINE,
    }

    public delegate void SuccessComplete();

    public delegate void FailureComplete();

    /// <summary>The object the answer is sent to (the host names the managers' object so).</summary>
    public static string CallbackObjectName { get; set; } = "GameManager";

    /// <summary>Key/value pairs: "message" string, "image" Sprite, "snstype" SNSType.</summary>
    public static void OnShare(params object[] args)
    {
        string message = null;
        Sprite image = null;
        bool hasImage = false;
        SNSType? type = null;
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("NativePost.OnShare takes key/value pairs", nameof(args));
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            switch (args[i] as string)
            {
                case "message": message = (string)args[i + 1]; break;
                case "image": image = (Sprite)args[i + 1]; hasImage = true; break;
                case "snstype": type = (SNSType)args[i + 1]; break;
                default: throw new ArgumentException("NativePost.OnShare: unknown key " + args[i], nameof(args));
            }
        }
        if (type == null)
        {
            throw new ArgumentException("NativePost.OnShare: no snstype given", nameof(args));
        }

        string folder = Path.Combine(Application.persistentDataPath, "share");
        string imagePath = Path.Combine(folder, "image.png");
        string callback = "OnAndroidSuccessCallBack";
        try
        {
            Directory.CreateDirectory(folder);
            if (File.Exists(imagePath))
            {
                File.Delete(imagePath);
            }
            if (hasImage)
            {
                // A destroyed texture compares equal to null, as in Unity.
                if (image == null || image.texture == null)
                {
                    throw new InvalidOperationException("the image has no texture (missing or destroyed)");
                }
                File.WriteAllBytes(imagePath, image.texture.EncodeToPNG());
            }
            StringBuilder post = new StringBuilder();
            post.Append("snstype=").Append(type.Value).Append('\n');
            post.Append("message=").Append(message ?? string.Empty).Append('\n');
            post.Append("image=").Append(hasImage ? "image.png" : string.Empty).Append('\n');
            File.WriteAllText(Path.Combine(folder, "post.txt"), post.ToString());
            Debug.Log("[Share] " + type.Value + " message=" + (message ?? "(none)") + " image=" + (hasImage ? imagePath : "(none)"));
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
        {
            callback = "OnAndroidFailureCallBack";
            Debug.Log("[Share] " + type.Value + " failed: " + e.Message);
        }

        string argument = type.Value.ToString();
        Engine.Post(() =>
        {
            GameObject receiver = GameObject.Find(CallbackObjectName);
            if (receiver == null)
            {
                Debug.Log("[Share] no object named " + CallbackObjectName + "; answer dropped");
                return;
            }
            receiver.SendMessage(callback, argument, SendMessageOptions.DontRequireReceiver);
        });
    }
}
