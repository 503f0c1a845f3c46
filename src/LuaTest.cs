/*
 * A debug menu screen, drawn through MenuBase's GetGui, whose buttons time data-loading steps and
 * log the elapsed seconds. "Init Bin Data" loads a bundled binary resource into json_bytes, and
 * the "Bin Data" buttons then parse those bytes into json, so the load has to happen first.
 * TestBinJson1 is another way to fill json_bytes, by decoding raw_bytes as a protobuf response.
 * Two buttons run named functions in the game's Lua state and time each call.
 */
using Facebook.Unity.Example;
using LuaInterface;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LuaTest : MenuBase
{
    /// <summary>
    /// Holds the latest parse result; the Bin Data buttons print it after parsing.
    /// </summary>
    private JSONObject json;
    private byte[] json_bytes;
    private byte[] raw_bytes;

    protected override bool ShowBackButton()
    {
        return false;
    }

    /// <summary>
    /// On a decode failure this logs and returns with json_bytes unchanged; on success each table
    /// entry overwrites json_bytes, so only the last entry's dom_data remains.
    /// </summary>
    private void TestBinJson1()
    {
        client_netio_protocol.ClientResponse clientResponse = null;
        using (MemoryStream stream = new MemoryStream())
        {
            stream.Write(raw_bytes, 0, raw_bytes.Length);
            // The write leaves the position at the end, so it is rewound or deserializing would
            // start past the data.
            stream.Position = 0;
            try
            {
                clientResponse = ProtoBuf.Serializer.Deserialize<client_netio_protocol.ClientResponse>(stream);
                Debuger.Log("unserialize static data suc");
            }
            catch (Exception ex)
            {
                Debuger.Log("unserialize static data failed, " + ex.Message);
                return;
            }
        }

        for (int i = 0; i < clientResponse.table_dom_data.Count; i++)
        {
            client_netio_protocol.TableDomData data = clientResponse.table_dom_data[i];
            json_bytes = data.dom_data;
        }
    }

    private void TestBinJson2()
    {
        // Each call builds a new JSONObject, replacing the previous one.
        json = new JSONObject(json_bytes, true);
    }

    protected override void GetGui()
    {
        if (Button("Init Bin Data"))
        {
            json_bytes = Resources.Load<TextAsset>("item_bin").bytes;
            // Returning here skips the remaining buttons for this GUI pass.
            return;
        }

        if (Button("Bin Data"))
        {
            // Unscaled seconds since startup; for example, 1.20 before and 1.25 after logs 0.05.
            float time = Time.realtimeSinceStartup;

            TestBinJson2();

            Debug.LogError("--------------Bin Json 1 end:" + (Time.realtimeSinceStartup - time));
            Debug.Log("+++++++" + json.ToString());
        }

        if (Button("Bin Data 100"))
        {
            float time = Time.realtimeSinceStartup;

            // The logged time covers all 100 parses together, and json keeps only the last one.
            for (int i = 0; i < 100; i++)
            {
                TestBinJson2();
            }

            Debug.LogError("--------------Bin Json 100 end:" + (Time.realtimeSinceStartup - time));
            Debug.Log("+++++++" + json.ToString());
        }

        if (Button("Init Json Data Big"))
        {
        }

        if (Button("Init Json Data Small"))
        {
        }

        // Nothing runs between the two readings, so this logs close to zero.
        if (Button("C# Json"))
        {
            float time = Time.realtimeSinceStartup;

            Debug.LogError("--------------C# Json end:" + (Time.realtimeSinceStartup - time));
        }

        if (Button("C# Parse"))
        {
            float time = Time.realtimeSinceStartup;

            Debug.LogError("--------------C# Parse end:" + (Time.realtimeSinceStartup - time));
        }

        if (Button("Init Lua Data Big"))
        {
        }

        if (Button("Init Lua Data Small"))
        {
        }

        if (Button("Init Proto"))
        {
            float time = Time.realtimeSinceStartup;

            // The timing includes the function lookup as well as the call.
            Manager.GameLua.GetFunction("LYTest5", true).Call();

            Debug.LogError("--------------Lua Proto end:" + (Time.realtimeSinceStartup - time));
        }

        if (Button("Init Cache"))
        {
            float time = Time.realtimeSinceStartup;

            Manager.GameLua.GetFunction("LYTest6", true).Call();

            Debug.LogError("--------------Lua Parse 1 end:" + (Time.realtimeSinceStartup - time));
        }
    }
}
