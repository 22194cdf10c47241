#!/usr/bin/env bash
# Stand-in for the queue statistics service on port 5600 of the queue host (read by
# SQueue.GetMessagesCount and SQueue.GetQueuesInfo): each connection gets the lines of
# `rabbitmqctl -q list_queues name messages memory` for every vhost of the local rabbitmq-server.
exec socat TCP-LISTEN:5600,bind=127.0.0.1,reuseaddr,fork \
    SYSTEM:'for v in $(rabbitmqctl -q list_vhosts --no-table-headers); do rabbitmqctl -q list_queues -p "$v" --no-table-headers name messages memory; done'
