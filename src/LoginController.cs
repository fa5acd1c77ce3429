/*
 * Runs the login screen of a Unity scene. On start it applies Config values to the logo, app name,
 * floor, grid and optional buttons, then either shows the login panel or signs in again when an
 * email and password are already stored in PlayerPrefs. Signing in posts the credentials and
 * device details to the auth endpoint and stores the returned company id, token and user id. It
 * then fetches the company's app data with that token. The app data fills the product and
 * navigation lists on both MainController references, toggles feature buttons, and stores wall,
 * marker and language settings in PlayerPrefs; a failure at either request reopens the panel with
 * a translated error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using Proyecto26;
using Models;
using System.Security.Cryptography;
using System.Text;

public class LoginController : MonoBehaviour
{
    // LOGIN
    public InputField input_email, input_password;

    public GameObject loginPanel;

    public Text errorLogin;

    public Image logo, logoCorner;
    public GameObject fondoFoto;
    /// <summary>
    /// Both references receive the same navigation and product lists once app data loads;
    /// mainController also provides image loading, notifications and wall setup.
    /// </summary>
    public MainController loadController;
    public MainController mainController;
    public Renderer planeBase;
    public GameObject button3DMode;
    public Renderer grid;

    public Text Appname;
    public GameObject catalogButton;
    public LanguageController lang;

    public GameObject quoteButtonTools;
    public GameObject quoteButtonMenu;
    public GameObject resizeButton;

    // Start is called before the first frame update
    void Start()
    {
        // Stores the API base URL under the key URL first; the logo load runs as a coroutine on
        // mainController, and Start does not wait for it.
        PlayerPrefs.SetString("URL", Config.API_URL);
        StartCoroutine(mainController.loadImageFromUrl(Config.LOGO_URL, logo, "empresa"));

        if(Appname != null)
        {
            Appname.text = Config.APP_NAME;
        }
        if(catalogButton != null)
        {
            catalogButton.SetActive(Config.CATALOG_ENABLED);
        }
        // Both keys must exist for the automatic sign-in; login() writes them and logout() deletes
        // them, so after a logout the next start shows the panel.
        if (PlayerPrefs.HasKey("user_email") && PlayerPrefs.HasKey("user_password"))
        {
            validateLicence();
        }
        else
        {
            this.loginPanel.SetActive(true);
        }
        if (planeBase != null)
        {
            planeBase.material.color = Config.getHexColor(Config.FLOOR_COLOR);
        }
        if (grid != null)
        {
            grid.material.color = Config.getHexColor(Config.GRID_COLOR);
        }
        if(button3DMode != null)
        {
            button3DMode.SetActive(Config.MODE3D_ENABLED);
        }
    }

    /// <summary>
    /// Returns the same device identifier that validateLicence sends as device_id.
    /// </summary>
    private string identificador()
    {
        string uniqueID = SystemInfo.deviceUniqueIdentifier;
        return uniqueID.ToString();
    }

    /// <summary>
    /// Hashes the bytes of s in Encoding.Default with MD5 and writes each of the 16 bytes as two
    /// lowercase hex digits, so the result is always 32 characters; a byte 0x0A becomes "0a".
    /// </summary>
    public static string ComputeHash(string s)
    {
        var hash = MD5.Create().ComputeHash(Encoding.Default.GetBytes(s));
        var sb = new StringBuilder();
        for (var i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Works on the company node from the app data response: it handles the update notice and shows
    /// or hides the feature buttons.
    /// </summary>
    private void enableFunctionalities(JSONNode company)
    {
        if (company["lastver"] != "")
        {
            System.Version currentAppVer = System.Version.Parse((string)company["lastver"]);
            System.Version appVer = System.Version.Parse(Application.version);
            System.Version lastVerNotification = System.Version.Parse(PlayerPrefs.GetString("lastver", "0.0.0"));
            // The notice shows only when the server version is newer than both the app and the
            // last version already announced. Example: lastver "1.4.0", app "1.2.0", stored
            // "0.0.0" shows it and stores "1.4.0"; on the next launch 1.4.0 is not greater than
            // 1.4.0, so it stays silent. System.Version.Parse throws on text it cannot parse.
            if(currentAppVer > appVer)
            {
                if (currentAppVer > lastVerNotification)
                {
                    mainController.notification.showNotification(lang.translate("Actualización") + (string)company["lastver"], "Hay una nueva versión disponible, recuerda actualizarla en updates.example");
                    PlayerPrefs.SetString("lastver", currentAppVer.ToString());
                }    
            }
        }

        // A resize value of 0 hides the button; anything else shows it, and null checks allow
        // scenes without the button.
        if (company["resize"] == 0)
        {
            if(resizeButton != null)
            {
                resizeButton.SetActive(false);
            }
        }
        else
        {
            if (resizeButton != null)
            {
                resizeButton.SetActive(true);
            }
        }

        // The quote flag drives the menu and tools buttons together.
        if (company["quote"] == 0)
        {
            if (quoteButtonMenu != null)
            {
                quoteButtonMenu.SetActive(false);
            }
            if (quoteButtonTools != null)
            {
                quoteButtonTools.SetActive(false);
            }
        }
        else
        {
            if (quoteButtonMenu != null)
            {
                quoteButtonMenu.SetActive(true);
            }
            if (quoteButtonTools != null)
            {
                quoteButtonTools.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Joins MAIN_URL and the path with a slash, so "help" opens MAIN_URL + "/help"; openUrl below
    /// builds the same URL.
    /// </summary>
    public void openLink(string url)
    {
        Application.OpenURL(Config.MAIN_URL + "/" + url);
    }

    // metodo para validar la licencia
    private void validateLicence()
    {
        //envio API login
        User user = new User();
        user.email = PlayerPrefs.GetString("user_email");
        // The password stays unhashed in PlayerPrefs and is hashed on every request, so the auth
        // endpoint receives the 32-character digest from ComputeHash.
        user.password = LoginController.ComputeHash(PlayerPrefs.GetString("user_password"));
        user.device_id = SystemInfo.deviceUniqueIdentifier;
        user.device_os = SystemInfo.operatingSystemFamily.ToString();
        user.device_name = SystemInfo.deviceName;

        this.gameObject.GetComponent<LoadingController>().showLoader();

        RestClient.Request(new RequestHelper
        {
            Uri = Config.API_URL + "/auth",
            Method = "POST",
            Body = user,
            EnableDebug = true
        })
         .Then(response =>
         {
             this.gameObject.GetComponent<LoadingController>().showLoader();
             Debug.Log(response.StatusCode);
             JSONNode parsedData = JSON.Parse(response.Text); // We parse the received data to our JSONNode  
             Debug.Log(parsedData["company_id"]);
             // This local hides the lang field inside the callback, which is why the nested catch
             // reaches the field as this.lang.
             string lang = (string)parsedData["lang"];
             // The ids are read through SimpleJSON's int conversion. The app data request below
             // builds its URL and Bearer header from these stored values, so these writes must
             // come before it.
             PlayerPrefs.SetInt("id_empresa", parsedData["company_id"]);
             PlayerPrefs.SetString("api_token", parsedData["api_token"]);
             PlayerPrefs.SetInt("user_id", parsedData["id"]);
             // The second request runs only after auth succeeds and gives up after 10 seconds.
             RestClient.Request(new RequestHelper
             {
                 Uri = Config.API_URL + "/app_data/" + PlayerPrefs.GetInt("id_empresa").ToString(),
                 Method = "GET",
                 Headers = new Dictionary<string, string>
                 {
                     { "Authorization", "Bearer " + PlayerPrefs.GetString("api_token") }
                 },
                 EnableDebug = true,
                 Timeout = 10
             })
            .Then(res => 
            {
                Debug.Log(res.StatusCode);
                Debug.Log(res.Text);
                JSONNode parsedData1 = JSON.Parse(res.Text); // We parse the received data to our JSONNode  
                Debug.Log(parsedData1["data"]["items"]);
                Debug.Log(parsedData1["data"]["navegacion"]);
                Debug.Log("COMPANY");
                Debug.Log(parsedData1["data"]["company"]);
                // Buttons and the update notice are set before the lists are assigned.
                enableFunctionalities(parsedData1["data"]["company"]);
                // Este grupo permite convertir el json en una lista
                ListaElementos productList = JsonUtility.FromJson<ListaElementos>(parsedData1["data"].ToString());
                // JsonUtility reads the same data JSON twice, once into each list type.
                ListaNavegacion navList = JsonUtility.FromJson<ListaNavegacion>(parsedData1["data"].ToString());
                loadController.main_navigation_list = navList;
                loadController.main_product_list = productList;
                Debug.Log("tamaño nav" + navList.navegacion.Count.ToString());
                Debug.Log("tamaño nav" + productList.items.Count.ToString());
                mainController.main_navigation_list = navList;
                mainController.main_product_list = productList;
                // LISTO
                this.loginPanel.SetActive(false);
                this.gameObject.GetComponent<LoadingController>().hideLoader();
                Debug.Log("1");
                // Each optional company setting is applied only when its field is not an empty
                // string. wallheight is stored as a float, and wallid is passed straight to
                // configWalls.
                if (parsedData1["data"]["company"]["wallheight"] != "")
                {
                    PlayerPrefs.SetFloat("wallheight", parsedData1["data"]["company"]["wallheight"]);
                }
                Debug.Log("2");
                if (parsedData1["data"]["company"]["wallid"] != "")
                {
                    mainController.configWalls(parsedData1["data"]["company"]["wallid"]);
                }
                Debug.Log("3");
                if (parsedData1["data"]["company"]["arrowlocator"] != "")
                {
                    PlayerPrefs.SetString("arrowlocator", parsedData1["data"]["company"]["arrowlocator"]);
                }
                JSONNode logoUrl = parsedData1["data"]["company"]["logo"];
                Debug.Log(logoUrl);
                if(logoUrl != "")
                {
                    // The company logo loads into logoCorner, leaving the Config logo in logo.
                    StartCoroutine(mainController.loadImageFromUrl(logoUrl,this.logoCorner, "logo"));
                }
                JSONNode fondo = parsedData1["data"]["company"]["default_background"];
                Debug.Log(fondo);
                if (fondo != "")
                {
                    // The background URL is wrapped in a Material_Item with tag color1 because
                    // loadTextureFromUrl takes an item.
                    Material_Item item = new Material_Item();
                    item.image_url = fondo;
                    item.tag = "color1";
                    StartCoroutine(mainController.loadTextureFromUrl(item,this.fondoFoto, "fondo"));
                }
                if (lang != "")
                {
                    Debug.Log("LANG" + lang);
                    // Maps the server's two-letter code to a SystemLanguage name: "fr" becomes
                    // "French", and any unlisted code such as "de" becomes "English".
                    switch (lang)
                    {
                        case "es":
                            lang = SystemLanguage.Spanish.ToString();
                            break;
                        case "en":
                            lang = SystemLanguage.English.ToString();
                            break;
                        case "fr":
                            lang = SystemLanguage.French.ToString();
                            break;
                        default:
                            lang = SystemLanguage.English.ToString();
                            break;
                    };
                    // Compares with the stored language, which defaults to the system language.
                    // With no stored value on a Spanish system and "es" from the server, nothing
                    // is shown; any change shows a restart notice before the new value is saved.
                    if(PlayerPrefs.GetString("lang", Application.systemLanguage.ToString()) != lang)
                    {
                        mainController.notification.showNotification("Cambio de lenguaje", "Ha cambiado el lenguaje, debe reiniciar la applicación");
                    }
                    PlayerPrefs.SetString("lang", lang);
                }
            })
            .Catch(err => 
            {
                // A failed app-data request shows the credentials message, reopens the panel and
                // hides the loader.
                Debug.Log(err.Message);
                Debug.Log(err.StackTrace);
                Debug.Log(err.HelpLink);
                errorLogin.text = this.lang.translate("Verifica tu usuario y contraseña");
                this.loginPanel.SetActive(true);
                this.gameObject.GetComponent<LoadingController>().hideLoader();
            });
            
         })
        .Catch(err =>
        {
            // A failed auth request shows the license error and restores the panel and loader the
            // same way.
            Debug.Log(err.Message);
            errorLogin.text = lang.translate("Error on license");
            this.loginPanel.SetActive(true);
            this.gameObject.GetComponent<LoadingController>().hideLoader();
        });
    }

    // metodo para validar la configuracion
    IEnumerator LoginToServer(WWW www)
    {
        // Shows the loader, then yields the WWW so the coroutine resumes once the request
        // completes.
        this.gameObject.GetComponent<LoadingController>().showLoader();
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
            if (www.text.Length > 0)
            {
                JSONNode respuesta = JSON.Parse(www.text);
                Debug.Log(respuesta["data"]["status"]);
                // Only status "SI" counts as success. The license is stored only when it is
                // present and not empty, and grupo falls back to the empresa value.
                if (respuesta["data"]["status"] == "SI")
                {
                    if (respuesta["data"]["license"] != null && respuesta["data"]["license"] != "")
                    {
                        PlayerPrefs.SetString("licencia", respuesta["data"]["license"]);
                    }

                    PlayerPrefs.SetInt("id_empresa", respuesta["data"]["empresa_id"]);
                    if (respuesta["data"]["grupo"] != null && respuesta["data"]["grupo"] != "")
                    {
                        PlayerPrefs.SetString("grupo", respuesta["data"]["grupo"]);
                    }
                    else
                    {
                        PlayerPrefs.SetString("grupo", respuesta["data"]["empresa"]);
                    }
                    this.loginPanel.SetActive(false);
                    errorLogin.text = "";

                }
                else
                {
                    // A non-SI status and an empty body both show the same license error.
                    errorLogin.text = lang.translate("Error on license");
                    this.loginPanel.SetActive(true);
                    this.gameObject.GetComponent<LoadingController>().hideLoader();
                }
            }
            else
            {
                errorLogin.text = lang.translate("Error on license");
                this.loginPanel.SetActive(true);
                this.gameObject.GetComponent<LoadingController>().hideLoader();
            }
        }
        else
        {
            errorLogin.text = lang.translate("Error on license, try again");
        }
    }

    /// <summary>
    /// Removes only the stored credentials, so the next Start shows the panel instead of signing
    /// in; other keys such as api_token stay.
    /// </summary>
    public void logout()
    {
        PlayerPrefs.DeleteKey("user_email");
        PlayerPrefs.DeleteKey("user_password");
        this.loginPanel.SetActive(true);
    }

    public void login()
    {
        Debug.Log(input_email.text);

        string email = input_email.text.ToLower();
        string password = input_password.text;

        this.gameObject.GetComponent<LoadingController>().showLoader();
        if (input_password.text.Length > 3 && input_email.text.Contains("@"))
        {
            PlayerPrefs.SetString("user_email", email);
            PlayerPrefs.SetString("user_password", password);
            validateLicence();
        }
        else
        {
            this.errorLogin.text = lang.translate("login data not valid");
            // The loader shown above is hidden again only on rejection; validateLicence manages it
            // on the accepted path.
            this.gameObject.GetComponent<LoadingController>().hideLoader();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void registerUser()
    {
        // Opens the registration page under MAIN_URL.
        Application.OpenURL(Config.MAIN_URL + "/register");
    }

    public void openUrl(string path)
    {
        Application.OpenURL(Config.MAIN_URL + "/" + path);
    }
}
