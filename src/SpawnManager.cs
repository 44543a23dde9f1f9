/*
 * Spawns enemies one at a time ahead of the camera target. Each human enemy is taken from
 * pooledEnemies, and hazards reuse the single environmentalHazard. Active enemies are kept in
 * activeEnemies in the order they were activated, so index 0 is the enemy the player faces next.
 * Update calls SpawnEnemy whenever the camera target passes lastSpawnZPosition, and at every tenth
 * spawn GetSpawnType draws a new pattern that decides colors and sides. Kill, AddEnemyToPool and
 * Reset take enemies back out of the active list, and Kill passes the new front enemy to the
 * tutorial through CheckTutorialForNextEnemy. The material fields hold the suit looks that
 * GetEnemyMaterial hands out by color and colorblind mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the running instance; other classes, such as TutorialManager, reach the
    /// spawner through it.
    /// </summary>
    public static SpawnManager Instance;

    /// <summary>
    /// Horizontal spawn bounds. The Match and Opposite layouts draw from minX to -3 or from 3 to
    /// maxX, so the band between -3 and 3 stays free for them.
    /// </summary>
    public float maxX;
    public float minX;

    /// <summary>
    /// Z of the most recent spawn. Update compares the camera target against it, and the next spawn
    /// goes 20 units further.
    /// </summary>
    public float lastSpawnZPosition;

    /// <summary>
    /// The one hazard instance. It is reused, so a new hazard is only rolled while it is inactive.
    /// </summary>
    public EnemyEnvironmental environmentalHazard;

    /// <summary>
    /// Inactive human enemies. SpawnEnemy takes index 0 for every human spawn, so this list must
    /// not be empty when a human is spawned.
    /// </summary>
    public List<Enemy> pooledEnemies = new List<Enemy>();
    /// <summary>
    /// Active enemies in activation order; index 0 is treated as the next enemy by the targeting
    /// and tutorial methods.
    /// </summary>
    private List<Enemy> activeEnemies = new List<Enemy>();

    private AttackColor lastColorSpawned = AttackColor.Blue;

    public SpawnType[] spawnTypes;
    public SpawnSection[] spawnSections;

    /// <summary>
    /// Set when the tutorial check found no active enemy, so the next spawn repeats the check for
    /// the new arrival.
    /// </summary>
    private bool showTutorialOnNextSpawn;

    /// <summary>
    /// Zero-based count of spawns since Reset. It drives the tutorial steps, the ten-spawn pattern
    /// changes and the high-score marker.
    /// </summary>
    private int spawnCount;
    /// <summary>
    /// The spawnCount at the last hazard, used to space hazards apart.
    /// </summary>
    private int lastHazardSpawn;

    private SpawnType currentSpawnType;
    private SpawnColorOrder currentSpawnOrder;
    /// <summary>
    /// Index into currentSpawnOrder.colorOrder. GetSpawnType resets it to 0 and it rises after each
    /// spawn.
    /// </summary>
    private int spawnNumberInSection;

    public Material redSuitColorblind;
    public Material blueSuitColorblind;

    public Material redSuit;
    public Material blueSuit;

    public Material redLock;
    public Material blueLock;

    public Material redLockColorblind;
    public Material blueLockColorblind;

    public Material redSuitDefault;
    public Material blueSuitDefault;

    public Material redSuitColorblindDefault;
    public Material blueSuitColorblindDefault;

    public Material groundMaterial;

    public Texture groundTextureDefault;
    public Texture groundTextureDark;

    public Enemy normalHumanEnemy;

    private Enemy lastSpawnedEnemy;

    /// <summary>
    /// Snapshot of the pool taken in Awake. SetHumanEnemies swaps every element for a fresh
    /// instance, so the number of human enemies stays at the starting pool size.
    /// </summary>
    private Enemy[] allHumanEnemies;
    private bool customEnemyMeshApplied;

    /// <summary>
    /// Color queued by ForceNextSpawnColor for the next human spawn. None means no override, and
    /// while a color is set no hazard is rolled.
    /// </summary>
    private AttackColor forcedNextColor;

    void Awake() {
        Instance = this;
        // Copies the pool before any enemy is activated, so that later swaps of the enemy visuals
        // can reach every human enemy.
        allHumanEnemies = pooledEnemies.ToArray ();
    }

    public void SpawnInitialEnemies () {
        // Places four enemies at z 40, 60, 80 and 100, the same 20-unit spacing that Update keeps
        // afterwards.
        for (int i = 0; i < 4; i++) {
            float zPosition = 40f + 20f * i;
            SpawnEnemy (zPosition);
        }
    }

    public void SpawnEnemy (float zPosition) {

        // Spawns 0, 10, 20 and so on pick a new pattern. Spawn 0 has to run this first, because
        // currentSpawnType is read just below.
        if (spawnCount % 10 == 0) currentSpawnType = GetSpawnType ();

        bool spawnHazard = false;

        // Hazard-heavy types halve the gap to 5.
        int minSpawnsBetweenHazards = 10;

        if (currentSpawnType.hazardHeavy) {
            minSpawnsBetweenHazards = 5;
        }

        // After a hazard, the next spawn is pushed 20 units further, doubling the usual gap to 40.
        if (lastSpawnedEnemy && lastSpawnedEnemy.GetType() == typeof(EnemyEnvironmental)) {
            zPosition += 20f;
        }

        // In the tutorial the tenth spawn (spawnCount 9) is always a hazard, whatever the spacing.
        if (GameManager.Instance.tutorialManager.shouldShowTutorial && spawnCount == 9) {
            spawnHazard = true;
        } else {
            // Example: with lastHazardSpawn 12 and the normal gap of 10, spawnCount 23 is the
            // first that may roll (23 - 12 = 11 > 10). Integer Random.Range excludes 5, so r == 1
            // is a one in five chance, and the hazard also needs clear ground and must not already
            // be in play.
            if (spawnCount - lastHazardSpawn > minSpawnsBetweenHazards && forcedNextColor == AttackColor.None) {
                int r = Random.Range (0, 5);
                if (r == 1 && CanSpawnHazard (zPosition) && !environmentalHazard.gameObject.activeSelf) {
                    spawnHazard = true;
                }
            }
        }

        bool isNewHighScore = false;
        // Only high scores above 9 get a marker. With a high score of 25, the enemy spawned when
        // spawnCount reaches 25 carries the indicator.
        if (GameManager.Instance.highScore > 9) {
            if (spawnCount == GameManager.Instance.highScore) {
                isNewHighScore = true;
            }
        }

        if (spawnHazard) {

			// Hazards sit at x 0, so no color or side is picked for them.
			environmentalHazard.spawnNumber = spawnCount;
            environmentalHazard.trans.position = new Vector3 (0, 0, zPosition);
            MakeEnemyActive (environmentalHazard);

            lastSpawnZPosition = zPosition;
            lastHazardSpawn = spawnCount;

            if (isNewHighScore) {
                UIManager.Instance.highscoreIndicator.SetTransformToFollow (environmentalHazard.positionForHighscoreIndicator, "new highscore");
                environmentalHazard.isHighScoreEnemy = true;
            }

            lastSpawnedEnemy = environmentalHazard;

        } else {
            // Takes the first pooled enemy; MakeEnemyActive moves it from the pool to the end of
            // activeEnemies.
            var nextEnemy = pooledEnemies [0];
            MakeEnemyActive (nextEnemy);

            float spawnX = 0;

            float randomFloat = Random.Range (0f, 1f);

            AttackColor enemyAttackColor = AttackColor.None;

            // The first five tutorial spawns: blue at the left edge, then red at the right edge,
            // then random colors on a random edge.
            if (GameManager.Instance.tutorialManager.shouldShowTutorial && spawnCount < 5) {
                if (spawnCount == 0) {
                    spawnX = minX;
                    enemyAttackColor = AttackColor.Blue;
                } else if (spawnCount == 1) {
                    spawnX = maxX;
                    enemyAttackColor = AttackColor.Red;
                } else {
                    if (randomFloat < 0.5f) {
                        enemyAttackColor = AttackColor.Blue;
                    } else {
                        enemyAttackColor = AttackColor.Red;
                    }
                    float r = Random.Range (0f, 1f);
                    if (r < 0.5f) {
                        spawnX = maxX;
                    } else {
                        spawnX = minX;
                    }
                }

            } else {

                // A forced color is used once and then cleared, and it overrides the pattern's
                // color order.
                if (forcedNextColor != AttackColor.None) {
                    enemyAttackColor = forcedNextColor;
                    forcedNextColor = AttackColor.None;

                } else {
                    if (currentSpawnOrder.random) {
                        if (randomFloat < 0.5f) {
                            enemyAttackColor = AttackColor.Blue;
                        } else {
                            enemyAttackColor = AttackColor.Red;
                        }
                    } else {
                        // Fixed orders are read by the spawn's position within the current
                        // pattern, one entry per spawn since the last pattern change.
                        enemyAttackColor = currentSpawnOrder.colorOrder[spawnNumberInSection];
                    }
                }

                // Match puts blue on the left (minX to -3) and red on the right (3 to maxX), and
                // Opposite swaps the sides. Mixed leaves x at 0 here and is handled below.
                if (enemyAttackColor == AttackColor.Blue) {
                    if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Match) {
                        spawnX = Random.Range (minX, -3f);
                    } else if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Opposite) {
                        spawnX = Random.Range (3f, maxX);
                    }
                } else if (enemyAttackColor == AttackColor.Red) {
                    if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Match) {
                        spawnX = Random.Range (3f, maxX);
                    } else if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Opposite) {
                        spawnX = Random.Range (minX, -3f);
                    }
                }

                lastColorSpawned = enemyAttackColor;

                // Whole-side patterns override the placement above, so their enemies land on one
                // side whatever their color.
                if (currentSpawnType.name == SpawnTypeName.AllEnemiesOnLeft || currentSpawnType.name == SpawnTypeName.AllEnemiesOnLeft_HazardHeavy) {
                    spawnX = Random.Range (minX, -3f);
                } else if (currentSpawnType.name == SpawnTypeName.AllEnemiesOnRight || currentSpawnType.name == SpawnTypeName.AllEnemiesOnRight_HazardHeavy) {
                    spawnX = Random.Range (3f, maxX);
                } else {
                    if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Mixed) {
                        // Mixed can place an enemy anywhere between the bounds, including the
                        // middle band.
                        spawnX = Random.Range (minX, maxX);
                    }
                }

            }

            nextEnemy.SetAttackColor (enemyAttackColor);
            nextEnemy.spawnNumber = spawnCount;

            nextEnemy.transform.position = new Vector3 (spawnX, 0.5f, zPosition);
            // An enemy at exactly x 0 counts as spawned on the right.
            if (spawnX < 0) {
                nextEnemy.spawnedLeft = true;
            } else {
                nextEnemy.spawnedLeft = false;
            }

            lastSpawnZPosition = zPosition;

            // Passes the distance to each edge. With minX -6, maxX 6 and x -4, these are 2 and 10.
            nextEnemy.StartWalking(Mathf.Abs(nextEnemy.transform.position.x - minX), Mathf.Abs(nextEnemy.transform.position.x - maxX));

            if (isNewHighScore) {
                UIManager.Instance.highscoreIndicator.SetTransformToFollow (nextEnemy.positionForHighscoreIndicator, "new highscore");
                nextEnemy.isHighScoreEnemy = true;
            }

            lastSpawnedEnemy = nextEnemy;

            // Each human spawn also asks for a pickup 10 units beyond the enemy, at the same x.
            PickupsManager.Instance.SpawnPickup (new Vector3 (spawnX, 0, zPosition + 10f));

        }

        // Runs after the enemy is active, so the check now finds it at the front of the list.
        if (showTutorialOnNextSpawn) {
            CheckTutorialForNextEnemy ();
        }
        
        // Both counters rise for hazards and humans alike.
        spawnCount++;

        spawnNumberInSection++;

    }

    /// <summary>
    /// The color applies to the next human spawn outside the first five tutorial spawns. Hazard
    /// spawns leave it queued.
    /// </summary>
    public void ForceNextSpawnColor(AttackColor _forcedColor) {
        forcedNextColor = _forcedColor;
    }

    /// <summary>
    /// Returns the front of the active list, or null when nothing is active.
    /// </summary>
    public Enemy GetNextEnemy () {
        if (activeEnemies.Count > 0) {
            return activeEnemies [0];
        } else {
            return null;
        }
    }

    public Enemy GetNextEnemyOfColor(AttackColor color) {
        int i = 0;
        int indexFound = -1;
        // Scans from the front and stops at the first match. The continue skips the increment, and
        // the loop condition then fails because indexFound is set. Returns null when no active
        // enemy has the color.
        while (i < activeEnemies.Count && indexFound == -1) {
            if (activeEnemies [i].attackColor == color) {
                indexFound = i;
                continue;
            }
            i++;
        }
        if (indexFound > -1) {
            return activeEnemies [indexFound];
        } else {
            return null;
        }
    }

    public void Kill (Enemy enemyToKill, AttackType attackType, Vector3 direction, float travelTime) {

        // A high-score enemy hides its marker and plays fireworks and a sound before it leaves the
        // list.
        if (enemyToKill.isHighScoreEnemy) {
            enemyToKill.isHighScoreEnemy = false;
            UIManager.Instance.highscoreIndicator.gameObject.SetActive (false);

            EffectManager.Instance.PlayFireworks (enemyToKill.positionForHighscoreIndicator.position);
            AudioManager.Instance.PlayClip (AudioManager.Instance.newHighScore);
        }

        // Removed before the tutorial check, so the next enemy in line becomes the front.
        activeEnemies.Remove (enemyToKill);
        StartCoroutine (enemyToKill.PlayDeathAnim (attackType, direction, travelTime));

        CheckTutorialForNextEnemy ();

    }

    public void Update () {
        if (GameManager.Instance.gameState != GameManager.GameState.playing) return;
        // Spawns at most one enemy per frame, each 20 units beyond the last.
        if (GameManager.Instance.cameraFollow.cameraTarget.position.z > lastSpawnZPosition) {
            SpawnEnemy (lastSpawnZPosition + 20f);
        }
    }

    public void Reset () {
        // Hides every active enemy and returns only those flagged shouldBePooled to the pool; the
        // rest are dropped from both lists.
        for (int i = 0; i < activeEnemies.Count; i++) {
            activeEnemies [i].ResetEnemy ();
            activeEnemies [i].gameObject.SetActive (false);
            if (activeEnemies [i].shouldBePooled) {
                pooledEnemies.Add (activeEnemies [i]);
            }
        }

        activeEnemies.Clear ();

        // The counters restart so that spawn 0 picks a new pattern and the tutorial steps can run
        // again.
        spawnCount = 0;
        lastHazardSpawn = 0;
        lastSpawnedEnemy = null;
    }

    public void CheckTutorialForNextEnemy () {

        showTutorialOnNextSpawn = false;

        // Pulses the front enemy. Only the first ten spawns (spawnNumber below 10) drive the
        // tutorial; a hazard at the front flags itself for its own tutorial while the button hints
        // are cleared.
        if (activeEnemies.Count > 0) {
            activeEnemies [0].PulseColorIndicator ();
            if (activeEnemies [0].spawnNumber < 10) {
                if (activeEnemies [0].GetType() == typeof(EnemyEnvironmental) && GameManager.Instance.tutorialManager.shouldShowTutorial) {
                    ((EnemyEnvironmental)activeEnemies [0]).shouldShowTutorial = true;
                    GameManager.Instance.tutorialManager.UpdateTutorial (null);
                } else {
                    GameManager.Instance.tutorialManager.UpdateTutorial (activeEnemies [0]);
                }
            }

        } else {
            // With no enemy yet, the hints are cleared and the flag makes SpawnEnemy repeat this
            // check.
            GameManager.Instance.tutorialManager.UpdateTutorial (null);
            showTutorialOnNextSpawn = true;
        }
    }

    public Vector3 GetPositionOfNextEnemy () {
        if (activeEnemies.Count > 0) {
            return activeEnemies [0].trans.position;
        } else {
            // Returns Vector3.zero when no enemy is active.
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Activation appends to the end, keeping activeEnemies in spawn order. The Contains checks
    /// keep an enemy from being listed twice, which matters for the reused hazard.
    /// </summary>
    public void MakeEnemyActive (Enemy enemy) {
        enemy.gameObject.SetActive (true);
        if (pooledEnemies.Contains (enemy)) pooledEnemies.Remove (enemy);
        if (!activeEnemies.Contains (enemy)) activeEnemies.Add (enemy);
    }

    public void AddEnemyToPool (Enemy enemy) {
        enemy.gameObject.SetActive (false);
        enemy.ResetEnemy ();
        if (activeEnemies.Contains (enemy)) activeEnemies.Remove (enemy);
        if (!pooledEnemies.Contains (enemy)) pooledEnemies.Add (enemy);
    }

    /// <summary>
    /// Like AddEnemyToPool, but the enemy is not put back in the pool, so SpawnEnemy's index 0
    /// never hands it out.
    /// </summary>
    public void RemoveHazardFromPool (Enemy enemy) {
        enemy.gameObject.SetActive (false);
        enemy.ResetEnemy ();
        if (activeEnemies.Contains (enemy)) activeEnemies.Remove (enemy);
    }

    public void FreezeEnemies () {
        foreach (var e in activeEnemies) {
            // Exact type match: only enemies whose runtime type is EnemyHuman, and that are not
            // attacking, are frozen.
            if (e.state != Enemy.EnemyState.Attacking && e.GetType () == typeof(EnemyHuman)) {
                ((EnemyHuman)e).Freeze ();
            }
        }
    }

    public void UnfreezeEnemies () {
        foreach (var e in activeEnemies) {
            // Uses the same filter as FreezeEnemies, so an enemy that started attacking while
            // frozen is not unfrozen here.
            if (e.state != Enemy.EnemyState.Attacking && e.GetType () == typeof(EnemyHuman)) {
                ((EnemyHuman)e).Unfreeze ();
            }
        }
    }

    private SpawnType GetSpawnType() {
        SpawnSection spawnSection = spawnSections [0];
        for (int i = 0; i < spawnSections.Length; i++) {
            // Ranges are inclusive and the last matching section wins. With ranges 0-29 and 30-59,
            // spawnCount 30 selects the second; if none match, section 0 is used.
            if (spawnCount >= spawnSections [i].scoreRange.x && spawnCount <= spawnSections [i].scoreRange.y) {
                spawnSection = spawnSections [i];
            }
        }

        // Draws a color order and a spawn type name at random from the section.
        int r = Random.Range(0, spawnSection.spawnOrders.Length);
        currentSpawnOrder = spawnSection.spawnOrders [r];

        r = Random.Range(0, spawnSection.spawnTypes.Length);
        SpawnTypeName spawnTypeName = spawnSection.spawnTypes [r];
        SpawnType spawnType = spawnTypes [0];
        // Looks the name up in spawnTypes, keeping the last match and falling back to
        // spawnTypes[0].
        for (int i = 0; i < spawnTypes.Length; i++) {
            if (spawnTypes [i].name == spawnTypeName) {
                spawnType = spawnTypes [i];
            }
        }

        spawnNumberInSection = 0;

        return spawnType;
    }

    private bool CanSpawnHazard(float zPosition) {
        bool allowed = true;

        // Blocks the hazard if any active rare ground object lies within 30 units along z. A
        // hazard at z 200 is refused when one stands at z 175.
        for (int i = 0; i < EnvironmentManager.Instance.currentGroundObjects.Length; i++) {
            for (int k = 0; k < EnvironmentManager.Instance.currentGroundObjects [i].rareObjects.Length; k++) {
                if (EnvironmentManager.Instance.currentGroundObjects [i].rareObjects [k].gameObject.activeInHierarchy) {
                    if (Mathf.Abs (zPosition - EnvironmentManager.Instance.currentGroundObjects [i].rareObjects [k].transform.position.z) < 30f) {
                        allowed = false;
                    }
                }
            }
        }

        return allowed;
    }

    public void SetColorblindMode (int mode) {
        // Modes 0 and 1 keep the default ground texture; any other mode uses the dark one.
        if (mode == 0 || mode == 1) {
            groundMaterial.mainTexture = groundTextureDefault;
        } else {
            groundMaterial.mainTexture = groundTextureDark;
        }
        SetColorblindOutline ();
    }

    public void SetHumanEnemyVisualsCustom (Enemy customEnemy, Material _redSuit, Material _blueSuit, Material _redSuitColorblind, Material _blueSuitColorblind) {
        // Replaces every human enemy with copies of customEnemy, then switches the suit materials
        // the enemies will be given.
        customEnemyMeshApplied = true;
        SetHumanEnemies (customEnemy);

        redSuit = _redSuit;
        blueSuit = _blueSuit;

        redSuitColorblind = _redSuitColorblind;
        blueSuitColorblind = _blueSuitColorblind;

        SetColorblindOutline ();
    }

    public void SetHumanEnemyVisualsNormal () {

        SetHumanEnemies (normalHumanEnemy);

        redSuit = redSuitDefault;
        blueSuit = blueSuitDefault;

        redSuitColorblind = redSuitColorblindDefault;
        blueSuitColorblind = blueSuitColorblindDefault;

        SetColorblindOutline ();
    }

    /// <summary>
    /// Changes the outline color on the shared blue colorblind material itself: black in mode 1,
    /// white in mode 2, unchanged otherwise.
    /// </summary>
    void SetColorblindOutline() {
        if (GlobalSettings.colorblindMode == 1) {
            blueSuitColorblind.SetColor ("_OutlineColor", Color.black);
        } else if (GlobalSettings.colorblindMode == 2) {
            blueSuitColorblind.SetColor ("_OutlineColor", Color.white);
        }
    }

    void SetHumanEnemies(Enemy customEnemy) {
        // Destroys each current human enemy and instantiates a replacement in its slot. It then
        // rebuilds the pool from the new instances, so SpawnEnemy hands out only them.
        for (int i = 0; i < allHumanEnemies.Length; i++) {
            if (allHumanEnemies [i] != null) {
                Destroy (allHumanEnemies [i].gameObject);
            }
            var c = Instantiate (customEnemy.gameObject);
            allHumanEnemies [i] = c.GetComponent<Enemy> ();
        }
        pooledEnemies.Clear ();
        pooledEnemies.AddRange (allHumanEnemies);
    }

    public Material GetEnemyMaterial (AttackColor attackColor) {
        // Any color other than Red gets a blue material, and any colorblind mode above 0 picks the
        // colorblind variant.
        if (attackColor == AttackColor.Red) {
            if (GlobalSettings.colorblindMode > 0) {
                return redSuitColorblind;
            } else {
                return redSuit;
            }
        } else {
            if (GlobalSettings.colorblindMode > 0) {
                return blueSuitColorblind;
            } else {
                return blueSuit;
            }
        }
    }

}

#region spawn types

[System.Serializable]
public class SpawnType {
    public SpawnTypeName name;
    public float zMin;
    public float zMax;
    public EnemiesMatchButtons enemiesMatchButtons;
    public bool hazardHeavy;
}

[System.Serializable]
public class SpawnSection {
    /// <summary>
    /// GetSpawnType compares this against spawnCount, inclusive at both ends.
    /// </summary>
    public Vector2 scoreRange;
    public SpawnTypeName[] spawnTypes;
    public SpawnColorOrder[] spawnOrders;
}

/// <summary>
/// Match: blue left, red right. Opposite: the reverse. Mixed: anywhere between minX and maxX.
/// </summary>
public enum EnemiesMatchButtons {Mixed, Match, Opposite};
#endregion
