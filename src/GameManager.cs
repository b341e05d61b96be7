using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Der Prefab für die Spieler.
    /// </summary>
    public GameObject playerPrefab;
    /// <summary>
    /// Der Prefab für die Bälle.
    /// </summary>
    public GameObject ballPrefab;
    /// <summary>
    /// Nach wieviel Zentimeter der Spielarena die Spieler spawnen.
    /// </summary>
    public float playerSpawnPosition = 1.0f;
    /// <summary>
    /// Der Mindestabstand, den die Spieler ausgehend von Nullpunkt voneinander haben.
    /// </summary>
    public float playerSpawnDistance = 0.5f;
    /// <summary>
    /// Der Mindestabstand zwischen Bällen und Spielern.
    /// </summary>
    public float ballSpawnMinDistance = 1.0f;
    /// <summary>
    /// Der Abstand zwischen Ball und Wand.
    /// </summary>
    public float spawnOffsetOuter = 1.0f;
    /// <summary>
    /// Soviele Bälle erstellt das Spiel pro Seite.
    /// </summary>
    public int ballSpawnCount = 100;
    /// <summary>
    /// Wie schnell schrumpft die Spielarena?
    /// </summary>
    public float shrinkSpeed = 0.1f;
    /// <summary>
    /// Wieviel Zeit man noch hat.
    /// </summary>
    public float timeLeft = 60.0f;
    /// <summary>
    /// Sounds für den Fall, dass ein Spieler stirbt.
    /// </summary>
    public AudioClip sfxPlayerDies;
    /// <summary>
    /// Sound für das Gewinnen.
    /// </summary>
    public AudioClip sfxPlayerWon;
    /// <summary>
    /// Sound für den Backstab.
    /// </summary>
    public AudioClip sfxBackstabbed;
    /// <summary>
    /// Wartezeit für den Sterbe-Sound.
    /// </summary>
    public float sfxPlayerDiesCooldown = 0.2f;
    /// <summary>
    /// Gibt an, ob im Falle einer Niederlage ebenfalls der Text vom ersten überlebenden Team angezeigt wird.
    /// Ist auch dann relevant, wenn außer Team 1 kein Team übrig geblieben ist.
    /// </summary>
    public bool teamWinsPossible;
    /// <summary>
    /// Der text-Prefab für das verschwindende Text-GameObject.
    /// </summary>
    public GameObject vanishingTextPrefab;
    /// <summary>
    /// Die Koordinate	 der vanishing-Texte
    /// </summary>
    public float vanishingTextZ = -4;
    /// <summary>
    /// Zeitverzögerung, bevor der Text verschwindet
    /// </summary>
    public float vanishingTextTimeTillVanish = 1.0f;
    /// <summary>
    /// Verschwindezeit.
    /// </summary>
    public float vanishingTextVanishTime = 0.5f;

    /// <summary>
    /// Die graphische Repräsentation der Restlaufzeit des Spiels.
    /// </summary>
    public TextMesh timer;

    public Color[] playerColor;
    /// <summary>
    /// Der Sieges-Text 
    /// </summary>
    public TextMesh wonText;
    public TextMesh restartText;

    private bool gameOver = false;
    /// <summary>
    /// Ist das Spiel vorbei?
    /// </summary>
    public bool GameOver
    {
        get { return gameOver; }
    }

    public List<Player> players;

    private bool checkForWinning = false;
    private float sfxPlayerDiesCurrentCooldown = 0.0f;
    
    void Awake()
    {

    }

	// Use this for initialization
	void Start () {
        sfxPlayerDiesCurrentCooldown = 0.0f;
	    CreatePlayers();
	    gameOver = false;
        // Each CreateBall places four mirrored balls, so a quarter of ballSpawnCount gives that
        // many balls in total.
        for (int i = 0; i < ballSpawnCount / 4; i++)
            CreateBall();
	}

    // Update is called once per frame
	void Update () {
        if (sfxPlayerDiesCurrentCooldown > 0)
            sfxPlayerDiesCurrentCooldown -= Time.smoothDeltaTime;

	    // Leaving to the title works even after game over, since it is checked first.
	    if (Input.GetKey("escape") || Input.GetKeyDown("joystick button 6"))
	    {
            Time.timeScale = 1;
            Application.LoadLevel("Title");
	        return;
	    }


	    if (gameOver)
	    {
            if (Input.GetKeyDown("joystick button 7") || Input.GetKeyDown("return") || Input.GetMouseButton(0))
            {
                // SetGameOver froze time, so it is restored before reloading or the new round
                // would start frozen.
                Time.timeScale = 1;
                Application.LoadLevel("Game"); // Restart
            }
	       
	        return;
	    }

        //checkForWinning ---> wenn jmd stirbt
	    if (checkForWinning)
	    {
	        checkForWinning = false;
	        CheckForWinningCondition();
	    }

	    // The arena radius is the manager's own scale, so shrinking it also shrinks every ball
	    // parented to it.
	    ArenaRadius -= shrinkSpeed * Time.smoothDeltaTime;
	}

    /// <summary>
    /// Spielarenengröße.
    /// </summary>
    public float ArenaRadius
    {
        get { return transform.localScale.x; }
        set { transform.localScale = new Vector3(value, value, 1.0f); }
    }

    /// <summary>
    /// Erstellt einen Ball.
    /// </summary>
    private void CreateBall()
    {
        int retriesLeft = 100;

        GameObject ball = (GameObject)Instantiate(ballPrefab);
        // The spawn circle keeps a ball's half width plus the wall offset inside the arena.
        float spawnCircleRadius = ArenaRadius - (ball.transform.localScale.x / 2.0f) - spawnOffsetOuter;

        // If all retries fail, the first ball stays at its prefab position and unparented.
        do
        {
            // Points are drawn in the bounding square and those outside the circle are rejected;
            // rejections do not spend retries.
            Vector3 position = new Vector3(UnityEngine.Random.Range(-spawnCircleRadius, spawnCircleRadius), UnityEngine.Random.Range(-spawnCircleRadius, spawnCircleRadius));
            //Außerhalb der Arena?
            if (position.magnitude > spawnCircleRadius)
                continue;
            
            //ggü. den Spielern
            bool collisionWithPlayers = false;
            foreach (Player p in players)
            {
                // Both points folded into one quadrant give the distance to the nearest of the four
                // mirrored balls.
                float distance = Vector3.Distance(new Vector3(Mathf.Abs(p.transform.position.x), Mathf.Abs(p.transform.position.y), p.transform.position.z), new Vector3(Mathf.Abs(position.x), Mathf.Abs(position.y)));
                if (distance < ballSpawnMinDistance)
                {
                    collisionWithPlayers = true;
                    // A retry is spent for each player too close, so one point near two players
                    // costs two.
                    retriesLeft--;
                }
            }
            if (collisionWithPlayers)
                continue;

            ball.transform.position = position;
            ball.transform.parent = transform;
            // The point is mirrored across both axes to place four balls symmetrically, keeping
            // the field fair for all sides.
            position.x *= -1;
            ball = (GameObject)Instantiate(ballPrefab);
            ball.transform.position = position;
            ball.transform.parent = transform;
            position.x *= -1;
            position.y *= -1;
            ball = (GameObject)Instantiate(ballPrefab);
            ball.transform.position = position;
            ball.transform.parent = transform;
            position.x *= -1;
            ball = (GameObject)Instantiate(ballPrefab);
            ball.transform.position = position;
            ball.transform.parent = transform;
            break;

        } while (retriesLeft > 0);
    }

    /// <summary>
    /// Erstellt Spieler.
    /// </summary>
    public void CreatePlayers()
    {
        players = new List<Player>();

        int teamCount = PersistentConfiguration.Instance.TeamCount;
        // Half the player width; team2team below is one full width plus the spacing.
        float playerDimensions = playerPrefab.transform.localScale.x / 2.0f;
        for (int i = 0; i < teamCount; i++)
        {
            //Team-Team Distanz 
            float team2team = playerDimensions * 2.0f + playerSpawnDistance;

            Vector3 teamPosition, partnerOffset;
            teamPosition = new Vector3();
            partnerOffset = new Vector3();
            // Teams 0 and 1 sit left and right with partners split vertically, teams 2 and 3 top
            // and bottom with partners split horizontally; a fifth team would spawn at the centre.
            switch (i)
            {
                case 0: teamPosition.x -= playerSpawnPosition; partnerOffset.y = team2team / 2.0f; break;
                case 1: teamPosition.x += playerSpawnPosition; partnerOffset.y = team2team / 2.0f; break;
                case 2: teamPosition.y += playerSpawnPosition; partnerOffset.x = team2team / 2.0f; break;
                case 3: teamPosition.y -= playerSpawnPosition; partnerOffset.x = team2team / 2.0f; break;
            }
            CreatePlayer(i, 0, teamPosition + partnerOffset);
            CreatePlayer(i, 1, teamPosition + partnerOffset * -1);
        }
    }

    /// <summary>
    /// Erstellt neuen Spieler.
    /// </summary>
    public Player CreatePlayer(int teamIndex, int playerIndex, Vector3 position)
    {
        //Spieler erstellen und konfigurieren
        GameObject player = (GameObject)Instantiate(playerPrefab);        
        // Players go under the arena's parent, not the arena, so shrinking does not scale them.
        player.transform.parent = transform.parent;

        //Spielerfarbe
        MeshRenderer renderer = player.GetComponentInChildren<MeshRenderer>();
        renderer.material = new Material(renderer.material);
        // Colours are indexed two per team, so team 1 player 1 uses index 3; playerColor needs
        // teamCount * 2 entries.
        renderer.material.color = playerColor[teamIndex * 2 + playerIndex];

        Player playerComponent = player.GetComponent<Player>();
        // Team and player numbers stored on Player start at 1, unlike the loop indices.
        playerComponent.teamIndex = teamIndex + 1;
        playerComponent.playerInTeamIndex = playerIndex + 1;

        //Eigene Joysticks für jeden Spieler ODER geteilte
        if (PersistentConfiguration.Instance.SeparateJoysticks)
        {
            // With separate gamepads, players are numbered 1, 2, 3 in creation order; shared
            // gamepads give each team one pad and each teammate a stick and button.
            playerComponent.gamepadIndex = players.Count + 1;
            playerComponent.controlStickIndex = 1;
            playerComponent.buttonIndex = 2;
        }
        else
        {
            playerComponent.gamepadIndex = playerComponent.teamIndex;
            playerComponent.controlStickIndex = playerComponent.playerInTeamIndex;
            playerComponent.buttonIndex = playerComponent.playerInTeamIndex;
        }

        playerComponent.transform.position = position;
        players.Add(playerComponent);
        return playerComponent;
    }

    /// <summary>
    /// Zerstört einen Spieler.
    /// </summary>
    /// <param name="player">Der zu zerstörende Spieler.</param>
    /// <param name="backstabbed">Wurde der Spieler gebackstabbed?</param>
    public void DestroyPlayer(Player player, bool backstabbed)
    {
        Destroy(player.gameObject);
        // The object goes only at the end of the frame, so it is hidden now: the winning check and
        // further physics steps of this frame no longer see the dying player.
        player.gameObject.SetActive(false);

        if (backstabbed)
        {
            CreateActionText("Backstabbed!", player);
            if (sfxBackstabbed)
                AudioSource.PlayClipAtPoint(sfxBackstabbed, Camera.main.transform.position);
        }
        else
        {
            CreateActionText("Aaargh!", player);
            // The death sound has a cooldown so several players dying together play it once.
            if(sfxPlayerDies != null && sfxPlayerDiesCurrentCooldown <= 0.0f)
            {
                AudioSource.PlayClipAtPoint(sfxPlayerDies, Camera.main.transform.position);
                sfxPlayerDiesCurrentCooldown = sfxPlayerDiesCooldown;
            }
        }
        
        checkForWinning = true;
    }


    /// <summary>
    /// Prüft, ob das Ende des Spiels erreicht ist.
    /// </summary>
    private void CheckForWinningCondition()
    {
        //Aktuell am Leben
        Player[] alivePlayers = (Player[])FindSceneObjectsOfType(typeof(Player));
        if (alivePlayers.Length == 0)
        {
            SetGameOver("Seriously? You ALL died?\nWow.", Color.white);
            return;
        }

        List<Player> alivePlayersList = new List<Player>();
        foreach (Player p in alivePlayers)
        {
            alivePlayersList.Add(p);            
            // Any player from a second team means the game goes on.
            if(p.teamIndex != alivePlayers[0].teamIndex)
                return;
        }

        int teamIndex = alivePlayersList[0].teamIndex;
        Player player = alivePlayersList[0];

        //Gewonnen
        if(alivePlayersList.Count == 2) //2 Spieler von einem Team (einem Team 2 Spieler, dem anderen keiner)
        {
            if (!teamWinsPossible)
                return;
            SetGameOver("Congratulations Team #" + teamIndex + "!", player.renderer.material.color);
        }
        else //1 Spieler übrig von einem Team (einem Team 1 Spieler, dem anderen keiner)
        {
            // Turns team and slot into a global player number, so team 2 player 1 becomes player
            // 3.
            SetGameOver("Congratulations Player #" + ( teamIndex*2 + player.playerInTeamIndex - 2) + "!", player.renderer.material.color);
        }
    }

   /// <summary>
   /// Zeigt die Siegesnachricht an.
   /// </summary>
   /// <param name="message">Der Text, der angezeigt werden soll.</param>
    /// <param name="color">Die Farbe, die die Schrift annehmen soll.</param>
    private void SetGameOver(string message, Color color)
    {
        if(sfxPlayerWon != null)
            AudioSource.PlayClipAtPoint(sfxPlayerWon, Camera.main.transform.position);
        gameOver = true;

        // Freezes physics and arena shrinking; input still works because Update keeps running.
        Time.timeScale = 0.0f;

        wonText.text = message;
        wonText.renderer.material.color = color;
        wonText.gameObject.SetActive(true);

        restartText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Erstellt einen schnell verschwindenden Text, basierend auf einer Spielerkoordinate.
    /// </summary>
    public void CreateActionText(string text, Player player)
    {
        CreateActionText(text, player.transform.position, player.renderer.material.color);
    }
    /// <summary>
    /// Erstellt einen schnell verschwindenden Text.
    /// </summary>
    public void CreateActionText(string text, Vector2 position, Color color)
    {
        GameObject vanishingText = (GameObject)Instantiate(vanishingTextPrefab);
        vanishingText.transform.position = new Vector3(position.x, position.y, vanishingTextZ);

        VanishingText vc = vanishingText.GetComponent<VanishingText>();

        vc.Init(text, color, vanishingTextTimeTillVanish, vanishingTextVanishTime);
    }
}
