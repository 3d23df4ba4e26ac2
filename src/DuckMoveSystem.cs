/*
 * Drives every duck each frame and carries out the restart. When a GameStateComponent holds 3, all
 * ducks go back to idle, hidden ducks reappear with a smoke effect, the score is zeroed and the
 * state becomes 1. Each duck idles around its IdleSpot until the score reaches its JoinValue. It
 * then walks to a horizontal track at height Layer and paces between x = -3 and x = 3, sometimes
 * stopping for a second. While FreezeTime is above zero, none of this movement runs for that duck.
 */
using UnityEngine;
using Unity.Entities;

public class DuckMoveSystem : ComponentSystem
{
    public struct Ducks
    {
        public readonly int Length;
        public ComponentArray<Transform> Transforms;
        public ComponentArray<SpriteRenderer> Sprites;
        public ComponentArray<DuckComponent> DuckComponents;
        public ComponentArray<Animator> Animators;
        public ComponentArray<AudioSource> Sources;
    }

    private struct Scores
    {
        public readonly int Length;
        public ComponentArray<ScoreComponent> ScoreComponents;
    }

    private struct GameState
    {
        public readonly int Length;
        public ComponentArray<GameStateComponent> GameStateComponents;
    }

    private struct Storage
    {
        public readonly int Length;
        public ComponentArray<StorageComponent> StorageComponents;
    }

    [Inject] private Ducks ducks;
    [Inject] private Scores score;
    [Inject] private Storage storage;
    [Inject] private GameState gs;

    /// <summary>
    /// Track ends sit at x = ±rightBound, and Target uses Layer as its y.
    /// </summary>
    private float rightBound = 3f;

    /// <summary>
    /// This is the chance that a duck at a track end stops on a given check, and RandomChangeSpeed
    /// compares against this field.
    /// </summary>
    private float chance = 0.04f;

    private float pitchVar = 0.1f, pitch = 1;
    /// <summary>
    /// The join sound varies by half the spread either way: volume 0.475 to 0.525, pitch 0.95 to
    /// 1.05.
    /// </summary>
    private float volumeVar = 0.1f, volume = 0.5f;

    protected override void OnUpdate()
    {
        float dt = Time.deltaTime;

        // This stays 0 when there is no ScoreComponent, so then only ducks with JoinValue 0 or
        // below join the track; with several, the last one's score is used.
        int currentScore = 0;
        //reset
        for (int i = 0; i < score.Length; i++)
        {
            for (int j = 0; j < gs.Length; j++)
            {
                if (gs.GameStateComponents[j].GameState == 3)
                {
                    // The restart clears Speed to 0 so the loop below draws a fresh random speed,
                    // and it points the duck back at its IdleSpot.
                    for (int k = 0; k < ducks.Length; k++)
                    {
                        DuckComponent dc = ducks.DuckComponents[k];
                        dc.InTrack = false;
                        dc.Target = dc.IdleSpot.transform.position;
                        dc.Speed = 0;
                        dc.FreezeTime = 0;
                        dc.IdleWait = 0;
                        dc.MovingToTrack = false;

                        if (!ducks.Sprites[k].enabled)
                        {
                            // The sprite is re-enabled inside this loop, so a hidden duck only
                            // reappears when at least one StorageComponent exists.
                            for (int l = 0; l < storage.Length; l++)
                            {
                                var effect = Object.Instantiate(storage.StorageComponents[l].PrefabSmoke);
                                effect.transform.position = dc.transform.position;
                                ducks.Sprites[k].enabled = true;
                            }
                        }

                        dc.SpeedMultiplier = 1;
                    }
                    score.ScoreComponents[i].Score = 0;
                    gs.GameStateComponents[j].GameState = 1;
                }
            }
            currentScore = score.ScoreComponents[i].Score;
        }

        for (int i = 0; i < ducks.Length; i++)
        {
            if (ducks.DuckComponents[i].Speed == 0)
            {
                // This gives a speed from 4 to 6 units per second. It also runs after
                // RandomChangeSpeed zeroes Speed, so each stop ends with a new speed.
                ducks.DuckComponents[i].Speed = 5 + Random.Range(-1f, 1f);
            }

            // FreezeTime also holds a hit duck still: the collision system sets it to infinity, and the
            // restart clears it.
            if (ducks.DuckComponents[i].FreezeTime > 0)
            {
        //stop to show shot highlight
                ducks.DuckComponents[i].FreezeTime -= dt;
            }
            else
            {
                if (ducks.DuckComponents[i].InTrack)				//already in track
                {
                    // Each frame a duck is at or past an end, Target is set to the opposite end
                    // and a stop is rolled.
                    if (ducks.Transforms[i].position.x >= rightBound)
                    {	
                        //move to left
                        ducks.DuckComponents[i].Target = new Vector3(-rightBound, ducks.DuckComponents[i].Layer);
                        RandomChangeSpeed(chance, i);
                    }
                    else if (ducks.Transforms[i].position.x <= -rightBound)
                    {
                        //move to right
                        ducks.DuckComponents[i].Target = new Vector3(rightBound, ducks.DuckComponents[i].Layer);
                        RandomChangeSpeed(chance, i);
                    }
                }
                else if (ducks.DuckComponents[i].JoinValue <= currentScore)	//reached target score to move to track
                {
                    // Runs once per trip: it starts the walking animation, plays the join sound
                    // and restores full speed after the idle quarter speed.
                    if (!ducks.DuckComponents[i].MovingToTrack)
                    {
                        ducks.DuckComponents[i].MovingToTrack = true;
                        ducks.Animators[i].SetBool("IsMoving", true);

                        AudioSource source = ducks.Sources[i];
                        source.volume = volume * (1 + Random.Range(-volumeVar / 2, volumeVar / 2));
                        source.pitch = pitch * (1 + Random.Range(-pitchVar / 2, pitchVar / 2));
                        source.Play();

                        ducks.DuckComponents[i].SpeedMultiplier = 1;
                    }

                    // The duck heads for the track end on its own side; x exactly 0 goes left.
                    if (ducks.Transforms[i].position.x > 0)
                    {   //move to right
                        ducks.DuckComponents[i].Target = new Vector3(rightBound, ducks.DuckComponents[i].Layer, 0);
                    }
                    else
                    {   //move to left
                        ducks.DuckComponents[i].Target = new Vector3(-rightBound, ducks.DuckComponents[i].Layer, 0);
                    }

                    // Exact equality can hold because MoveTowards returns the target itself once
                    // the remaining distance fits in one step. The Vector2 result also sets z to
                    // 0, matching the target's z.
                    if (ducks.Transforms[i].position.Equals(ducks.DuckComponents[i].Target)
                        && ( -rightBound <= ducks.Transforms[i].position.x &&  ducks.Transforms[i].position.x <= rightBound))
                    {
                        ducks.DuckComponents[i].InTrack = true;
                    }
                }
                else
                {

                    // While IdleWait counts down the animation is off, yet the movement step below
                    // still runs, so the duck drifts toward its new idle target at quarter speed.
                    if (ducks.DuckComponents[i].IdleWait > 0)
                    {
                        ducks.DuckComponents[i].IdleWait -= dt;
                        ducks.Animators[i].SetBool("IsMoving", false);
                    }
                    else if (ducks.Transforms[i].position.Equals(ducks.DuckComponents[i].Target))
                    {
                        // On reaching an idle target, the duck picks the next one and waits 1 to 2
                        // seconds.
                        ducks.DuckComponents[i].Target = RandomIdleTarget(ducks.DuckComponents[i].IdleSpot.position);
                        ducks.DuckComponents[i].IdleWait = Random.Range(1f, 2f);
                        ducks.DuckComponents[i].SpeedMultiplier = 0.25f;
                    }
                    else
                    {
                        ducks.Animators[i].SetBool("IsMoving", true);
                    }

                }

                // Step length is Speed times dt times SpeedMultiplier: speed 5 at 60 fps with
                // multiplier 0.25 moves about 0.02 units per frame. This runs for every unfrozen
                // duck, whichever branch ran above.
                ducks.Transforms[i].position = Vector2.MoveTowards(
                    ducks.Transforms[i].position,
                    ducks.DuckComponents[i].Target,
                    ducks.DuckComponents[i].Speed * dt * ducks.DuckComponents[i].SpeedMultiplier);

                if (ducks.Transforms[i].position.x < ducks.DuckComponents[i].Target.x)
                {
                    // flipX is set when the target lies to the right, and left unchanged when x
                    // already matches.
                    ducks.Sprites[i].flipX = true;
                }
                else if (ducks.Transforms[i].position.x > ducks.DuckComponents[i].Target.x)
                {
                    ducks.Sprites[i].flipX = false;
                }
            }

        }
    }

    /// <summary>
    /// With probability 0.04 this stops the duck for one second under an exclamation effect 0.75
    /// above it; the zero Speed makes OnUpdate draw a new speed afterwards.
    /// </summary>
    public void RandomChangeSpeed(float c, int i)
    {
        if (Random.Range(0f, 1f) < chance)
        {
            Debug.Log("changing");
            for (int k = 0; k < storage.Length; k++)
            {
                var effect = Object.Instantiate(storage.StorageComponents[k].PrefabExclamationPoint);
                effect.transform.position = ducks.DuckComponents[i].transform.position + new Vector3(0, 0.75f);
            }
            ducks.DuckComponents[i].FreezeTime = 1;
            ducks.DuckComponents[i].Speed = 0;
        }
    }

    /// <summary>
    /// Returns a random point in an ellipse around idleSpot, up to 2 units left or right and 1 up
    /// or down: insideUnitCircle (0.5, -0.5) becomes idleSpot + (1, -0.5).
    /// </summary>
    public Vector3 RandomIdleTarget(Vector3 idleSpot)
    {
        Vector3 point;
        point = Random.insideUnitCircle;
        point.x *= 2;
        return point + idleSpot;
    }
}
